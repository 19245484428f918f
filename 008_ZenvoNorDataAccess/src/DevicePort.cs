/*
 * Reads device port models from the configuration store: one by identifier, and lists for a
 * network device, a parts model or a device VLAN identifier. Each method validates its argument,
 * opens a transaction from Cmdb.Default, queries through the DevicePort DAO that the transaction
 * provides, and disposes the transaction. It then returns the result through the inherited
 * TryInvoke; the as cast turns a value of any other type into null.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
	/// <summary>デバイスポートのデータアクセスクラスです。</summary>
	public class DevicePort : DataAccessBase<Model.DevicePort, DevicePortCollection>
	{
		/// <summary>デバイスポート情報を取得します。</summary>
		/// <param name="id">取得するデバイスポート情報の識別子を指定します。</param>
		/// <returns>デバイスポート情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		/// <exception cref="System.ArgumentException">構成情報管理の対象が見つかりません。</exception>
		public static Model.DevicePort Read(Guid id)
		{
			return TryInvoke(() =>
			{
				// An empty Guid fails before any transaction opens and is reported as
				// ArgumentNullException named id.
				if (id == Guid.Empty) { throw new ArgumentNullException("id"); }

				// The using block disposes the transaction after the read, also when dao.Read
				// throws, and returning from inside it still runs the disposal.
				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

					Model.DevicePort model = dao.Read(id);
					return model;
				}
			}) as Model.DevicePort;
		}

		/// <summary>すべてのデバイスポート情報を取得します。</summary>
		/// <param name="networkDevice">ネットワークデバイス情報を指定します。</param>
		/// <returns>デバイスポートの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DevicePortCollection Enumerate(Model.NetworkDevice networkDevice)
		{
			return TryInvoke(() =>
			{
				if (networkDevice == null) { throw new ArgumentNullException("networkDevice"); }
				// A null device gives ArgumentNullException, while an empty Identifier gives
				// ArgumentException. That message is built from the resource text and the property
				// path, with current-culture formatting because the provider is null.
				if (networkDevice.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "networkDevice.Identifier")); }

				var models = new DevicePortCollection();
                using (var transaction = Cmdb.Default.GetTransaction())
				{
                    var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

					// Items are copied into the new collection while the transaction is still
					// open; with no matches the result is an empty collection, not null.
					foreach (var model in dao.Enumerate(networkDevice))
					{
						models.Add(model);
					}
				}

				return models;
			}) as DevicePortCollection;
		}

		/// <summary>すべてのデバイスポート情報を取得します。</summary>
		/// <param name="parts">パーツ情報を指定します。</param>
		/// <returns>デバイスポートの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DevicePortCollection Enumerate(Model.Parts parts)
		{
			return TryInvoke(() =>
			{
				if (parts == null) { throw new ArgumentNullException("parts"); }
				if (parts.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "parts.Identifier")); }

				var models = new DevicePortCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

					foreach (var model in dao.Enumerate(parts))
					{
						models.Add(model);
					}
				}
				finally
				{
					// The null check keeps finally from throwing a second exception if
					// GetTransaction returned no object.
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DevicePortCollection;
		}

        /// <summary>デバイスVLAN情報にひもづくデバイスポート情報を取得します。</summary>
        /// <param name="deviceVlanIdentifier">識別子を指定します。</param>
        /// <returns>デバイスポートの一覧情報を返します。</returns>
        /// <exception cref="System.ArgumentNullException">識別子に空を指定しています。</exception>
        public static DevicePortCollection Enumerate(Guid deviceVlanIdentifier)
        {
            return TryInvoke(() =>
            {
                if (deviceVlanIdentifier == Guid.Empty) { throw new ArgumentNullException("deviceVlanIdentifier"); }

                var models = new DevicePortCollection();
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    // Both DAOs come from the same transaction, so the VLAN lookup and the port
                    // query run under it together.
                    var deviceVlanDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();
                    var dvicePortDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

                    var deviceVlan = deviceVlanDao.Read(deviceVlanIdentifier);
                    // An identifier with no matching VLAN yields an empty collection instead of an
                    // error, and the early return still disposes the transaction through using.
                    if (deviceVlan == null)
                    {
                        return new DevicePortCollection();
                    }
                    foreach (var model in dvicePortDao.Enumerate(deviceVlan))
                    {
                        models.Add(model);
                    }
                }

                return models;
            }) as DevicePortCollection;
        }
	}
}
