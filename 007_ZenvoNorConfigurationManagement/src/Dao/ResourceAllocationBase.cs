/*
 * Reads and deletes resource allocation records through the table adapter held by the session.
 * Deleting one removes its own row through the base class, then deletes each network profile and
 * storage profile that the profile DAOs enumerate for it.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ResourceAllocationBaseTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ResourceAllocationBaseTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ResourceAllocationBaseに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class ResourceAllocationBase : Element<ZenvoNor.Model.ResourceAllocationBase>
	{
		internal ResourceAllocationBase( Transaction session )
			: base( session )
		{
			TableAdapter = session.GetAdapter<ResourceAllocationBaseTableAdapters.TBL_ResourceAllocationBaseTableAdapter>();
		}

		/// <summary>
		/// リソース割当構成を削除します。
        /// </summary>
        /// <remarks>
		/// 削除しようとしたオブジェクトが存在しない場合、
		/// もしくは、外部キー制約違反で削除できない場合には、System.ApplicationExceptionが発生します。
        /// </remarks>
		/// <param name="model">削除対象の条件を設定したModel.ResourceAllocationBaseオブジェクト</param>
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public override void Delete(ZenvoNor.Model.ResourceAllocationBase model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			// The record's own row is deleted before its network and storage profiles, the reverse
			// of the order Privilege.Delete uses for its links.
			base.Delete( model );

			//TBL_ResourceAllocationBaseは親プロパティがないので、親を両方指定して検索をする。
			ModifyModel(delegate
			{
				NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
				// Each profile is removed through its own DAO's Delete rather than by a bulk
				// adapter call, so whatever that Delete does for a profile applies here too.
				foreach (ZenvoNor.Model.NetworkProfile profile in networkProfileDao.Enumerate(model))
				{
					networkProfileDao.Delete(profile);
				}

				StorageProfile storageProfileDao = Session.GetDao<StorageProfile>();
				foreach (ZenvoNor.Model.StorageProfile profile in storageProfileDao.Enumerate(model))
				{
					storageProfileDao.Delete(profile);
				}
			});
		}

		/// <summary>
		/// 指定した条件に一致する全てのResourceAllocationBaseを列挙します。
		/// </summary>
		/// <param name="model">検索条件が設定されているModel.ComputerSystemProfileオブジェクト</param>
		/// <returns>検索結果を格納したModel.ResourceAllocationBaseオブジェクトのIEnumerable</returns>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public IEnumerable<ZenvoNor.Model.ResourceAllocationBase> Enumerate(ZenvoNor.Model.ComputerSystemProfile model)
		{
			return EnumerateModel( delegate
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				// The whole model is handed to the adapter, not only its identifier; a null model
				// is rejected inside the delegate.
				return ( ( ResourceAllocationBaseTableAdapters.TBL_ResourceAllocationBaseTableAdapter )TableAdapter ).Enumerate( model );
			} );
		}
	}
}
