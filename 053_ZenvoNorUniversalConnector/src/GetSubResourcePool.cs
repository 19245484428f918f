/*
 * Loads one sub resource pool compound by ID, fills in its summary through ResourcePoolUtility,
 * and returns it paired with the group it is assigned to. Reading happens inside one CMDB
 * transaction; the result dictionary is built after the transaction is closed, from the objects
 * read in it.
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
	/// サブリソースプール情報を取得する処理を定義します。
	/// </summary>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class GetSubResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		/// <summary>
		/// サブリソースプールコンパウンドIDのキー名。
		/// </summary>
		private const string subResourcePoolCompundIdKey = "subResourcePoolCompundId";

		/// <summary>
		/// <see cref="ZenvoNor.UniversalConnector.GetSubResourcePool"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="subResourcePoolCompundId">サブリソースプールコンパウンドID</param>
		public GetSubResourcePool( Guid subResourcePoolCompundId )
		{
			// The ID travels through ParameterList and is cast back to Guid in InvokeImpl, so the
			// key must match on both sides.
			this.ParameterList[subResourcePoolCompundIdKey] = subResourcePoolCompundId;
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
			ResourcePoolCompound resource = null;
			var poolId = ( Guid ) this.ParameterList[subResourcePoolCompundIdKey];
			ServerGroup source = null;

			using ( var session = Cmdb.Default.GetTransaction() )
			{
				var resourceDao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
				var groupDao    = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

				// An unknown ID raises ArgumentException before any summary work.
				resource = resourceDao.Read( poolId );
				if ( resource is null )
				{
					throw new ArgumentException( 
							  string.Format( Culture,
											 Resource.ArgumentExceptionMessageSpecifyNotFound,
											 "ResourcePool" ) );
				}

				// The compound is filled in place, so the same object is returned carrying its
				// summary data.
				ResourcePoolUtility.RetrieveSubResourcePoolSummary( session, resource, true );

				source = ResourcePoolUtility.GetAssignedGroup( session, resource );
			}

			return new Dictionary<ResourcePoolCompound, ServerGroup> {{ resource, source }};
		}
	}
}
