/*
 * Reads device VLAN models from the configuration store: one by identifier and a list for a
 * network device. Both methods check their argument, open a Cmdb.Default transaction, use its
 * DeviceVlan DAO and return the result through TryInvoke, cast back with as.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
	/// <summary>デバイスVLANのデータアクセスクラスです。</summary>
	public class DeviceVlan : DataAccessBase<Model.DeviceVlan, DeviceVlanCollection>
	{
		/// <summary>デバイスVLAN情報を取得します。</summary>
		/// <param name="id">取得するデバイスVLAN情報の識別子を指定します。</param>
		/// <returns>デバイスVLAN情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		/// <exception cref="System.ArgumentException">構成情報管理の対象が見つかりません。</exception>
		public static Model.DeviceVlan Read(Guid id)
		{
			return TryInvoke(() =>
			{
				if (id == Guid.Empty) { throw new ArgumentNullException("id"); }
				
				using (var transaction = Cmdb.Default.GetTransaction())
				{
                    var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();

					// The DAO's result is returned as is; this method adds no check on it.
					Model.DeviceVlan model = dao.Read(id);
					return model;
				}
			}) as Model.DeviceVlan;
		}

		/// <summary>すべてのデバイスVLAN情報を取得します。</summary>
		/// <param name="networkDevice">ネットワークデバイス情報を指定します。</param>
		/// <returns>デバイスVLANの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DeviceVlanCollection Enumerate(Model.NetworkDevice networkDevice)
		{
			return TryInvoke(() =>
			{
				if (networkDevice == null) { throw new ArgumentNullException("networkDevice"); }
				// An empty Identifier raises ArgumentException, unlike a null device, which raises
				// ArgumentNullException.
				if (networkDevice.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "networkDevice.Identifier")); }

				var models = new DeviceVlanCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
                    var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();

					foreach (var model in dao.Enumerate(networkDevice))
					{
						models.Add(model);
					}
				}
				finally
				{
					// The transaction is disposed only when GetTransaction gave an object; this
					// try/finally does the same work as the using block in Read.
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DeviceVlanCollection;
		}
	}
}
