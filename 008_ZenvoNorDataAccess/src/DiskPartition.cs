/*
 * Reads disk partition models from the configuration store: one by identifier, a refresh of an
 * existing model, and lists tied to a disk volume, a server definition or another disk partition.
 * Every method runs its work as a lambda through the inherited TryInvoke. It opens a Cmdb.Default
 * transaction, takes the DiskPartition DAO from it and disposes the transaction before returning.
 * The as cast on each result turns any value of another type into null.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
	/// <summary>ディスクパーティションのデータアクセスクラスです。</summary>
	public class DiskPartition : DataAccessBase<Model.DiskPartition, DiskPartitionCollection>
	{
		/// <summary>ディスクパーティション情報を取得します。</summary>
		/// <param name="targetId">取得するディスクパーティション情報の識別子を指定します。</param>
		/// <returns>ディスクパーティション情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		/// <exception cref="System.ArgumentException">構成情報管理の対象が見つかりません。</exception>
		public static Model.DiskPartition Read(Guid targetId)
		{
			return TryInvoke(() =>
			{
				// An empty identifier is rejected before a transaction is opened.
				if (targetId == Guid.Empty) { throw new ArgumentNullException("targetId"); }

				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

					Model.DiskPartition model = dao.Read(targetId);
					return model;
				}
			}) as Model.DiskPartition;
		}

		/// <summary>ディスクパーティションの情報を再取得する</summary>
		/// <param name="diskPartition">ディスクパーティションを指定します</param>
		/// <returns>再取得したディスクパーティション情報を返します。</returns>
		public static Model.DiskPartition Reload(Model.DiskPartition diskPartition)
		{
			// Unlike Read, this keeps the caller's instance: dao.Reload receives it inside the
			// transaction, and the same reference is returned afterwards rather than a newly read
			// object.
			return TryInvoke(() =>
			{
				// An empty Identifier is reported as ArgumentNullException under the name
				// diskPartition.Identifier, whereas the Enumerate methods report that condition as
				// ArgumentException.
				if (diskPartition.Identifier == Guid.Empty) { throw new ArgumentNullException("diskPartition.Identifier"); }

				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

					dao.Reload(diskPartition);
				}
				// The return comes after the using block, so the transaction is already disposed
				// when the caller gets the instance.
				return diskPartition;
			}) as Model.DiskPartition;
		}

		/// <summary>ディスク情報に関連するディスクパーティション情報の一覧を取得します。</summary>
		/// <param name="model">ディスク情報を指定します。</param>
		/// <returns>ディスクパーティションの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskPartitionCollection Enumerate(Model.DiskVolume model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskPartitionCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

					// Each item is copied into the new collection before finally disposes the
					// transaction, and no matches give an empty collection.
					foreach (var diskPartition in dao.Enumerate(model))
					{
						models.Add(diskPartition);
					}
				}
				finally
				{
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DiskPartitionCollection;
		}

		/// <summary>デプロイ共通情報に関連するディスクパーティション情報の一覧を取得します。</summary>
		/// <param name="model">デプロイ共通情報を指定します。</param>
		/// <returns>ディスクパーティションの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskPartitionCollection Enumerate(Model.ServerDefinition model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				// This uses the same validation as the other list methods: a null model raises
				// ArgumentNullException, and an empty Identifier raises ArgumentException
				// formatted with the current culture.
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskPartitionCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

					foreach (var diskPartition in dao.Enumerate(model))
					{
						models.Add(diskPartition);
					}
				}
				finally
				{
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DiskPartitionCollection;
		}

		/// <summary>ディスクパーティションに関連するディスクパーティション情報の一覧を取得します。</summary>
		/// <param name="model">ディスクパーティション情報を指定します。</param>
		/// <returns>ディスクパーティションの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskPartitionCollection Enumerate(Model.DiskPartition model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				// The argument is itself a disk partition, and the DAO overload taking a
				// DiskPartition supplies the partitions for it; nothing is added here beyond what
				// the DAO yields.
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskPartitionCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskPartition>();

					foreach (var diskPartition in dao.Enumerate(model))
					{
						models.Add(diskPartition);
					}
				}
				finally
				{
					// The null check stops finally from adding its own exception when
					// GetTransaction returned nothing.
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DiskPartitionCollection;
		}
	}
}
