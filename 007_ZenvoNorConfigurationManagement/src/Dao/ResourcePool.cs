/*
 * Reads resource pools and sums resource figures for the id passed in, through the table adapter
 * kept by the session. Listing goes through the base class's EnumerateModel wrapper, while the two
 * totals come straight from the adapter as dictionaries keyed by ResourceType.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ResourcePoolTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ResourcePoolに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class ResourcePool : Element<ZenvoNor.Model.ResourcePool>
	{
		internal ResourcePool( Transaction session )
			: base( session )
		{
			TableAdapter = session.GetAdapter<ResourcePoolTableAdapters.TBL_ResourcePoolTableAdapter>();
		}


		/// <summary>
		/// 指定した条件に一致する全てのResourcePoolを列挙します。
		/// </summary>
		/// <param name="model">検索条件が設定されているModel.ResourcePoolCompoundオブジェクト</param>
		/// <returns>検索結果を格納したModel.ResourcePoolオブジェクトのIEnumerable</returns>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public IEnumerable<ZenvoNor.Model.ResourcePool> Enumerate(ZenvoNor.Model.ResourcePoolCompound model )
		{
			return EnumerateModel( delegate
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// Only the compound's identifier is sent to the adapter; a null model is rejected
				// inside the delegate.
				return ( ( ResourcePoolTableAdapters.TBL_ResourcePoolTableAdapter )TableAdapter ).Enumerate( model.Identifier );
			} );
		}

		/// <summary>
		/// リソースプールコンポーネントで予約しているリソースを集計します。
		/// </summary>
		/// <param name="rpcId">リソースプールコンポーネントのId</param>
		/// <returns>リソースの予約状況を集計した結果</returns>
		/// <exception cref="System.InvalidOperationException">
		/// 指定したリソースプールコンポーネントが存在しない場合、もしくは、
		/// データソースへの接続失敗
		/// </exception>
		internal Dictionary<ResourceType, long> GetReservedCapacity(Guid rpcId)
		{
			// Unlike Enumerate, this skips the base wrappers, so whatever the adapter throws
			// reaches the caller unchanged; each value is a long total for one ResourceType.
			return ((ResourcePoolTableAdapters.TBL_ResourcePoolTableAdapter)TableAdapter).GetReservedCapacity(rpcId);
		}

		/// <summary>
		/// リソースプールコンポーネントでリソースを利用している機器のコンピューターリソースを集計します。
		/// </summary>
		/// <param name="rpcId">リソースプールコンポーネントのId</param>
		/// <returns>コンピュータリソースの利用状況を集計した結果</returns>
		/// <exception cref="System.InvalidOperationException">
		/// 指定したリソースプールコンポーネントが存在しない場合、もしくは、
		/// データソースへの接続失敗
		/// </exception>
		internal Dictionary<ResourceType, long> GetTotalConsumed(Guid rpcId)
		{
			// Built like GetReservedCapacity, but the adapter sums what the consuming machines use
			// rather than what is reserved.
			return ((ResourcePoolTableAdapters.TBL_ResourcePoolTableAdapter)TableAdapter).GetTotalConsumed(rpcId);
		}
	}
}
