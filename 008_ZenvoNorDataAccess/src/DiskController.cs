/*
 * Provides static reads of disk controller models: one by identifier, and lists tied to a parts
 * model, a machine or a disk array. The three list methods share one shape. They reject a null
 * model with ArgumentNullException and an empty Identifier with ArgumentException, then open a
 * Cmdb.Default transaction and copy each item the DiskController DAO yields into a new collection.
 * Finally they dispose the transaction and return the collection through TryInvoke.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
	/// <summary>ディスクコントローラのデータアクセスクラスです。</summary>
	public class DiskController : DataAccessBase<Model.DiskController, DiskControllerCollection>
	{
		/// <summary>指定した対象に関連するディスクコントローラ情報を取得します。</summary>
		/// <param name="targetId">関連を取得する対象の識別子を指定します。</param>
		/// <returns>ディスクコントローラ情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static Model.DiskController Read(Guid targetId)
		{
			return TryInvoke(() =>
			{
				if (targetId == Guid.Empty) { throw new ArgumentNullException("targetId"); }

				// The using block disposes the transaction once the model is read, even when the
				// read throws.
				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();

					Model.DiskController model = dao.Read(targetId);
					return model;
				}
			}) as Model.DiskController;
		}

		/// <summary>パーツ情報に関連するディスクコントローラ情報の一覧を取得します</summary>
		/// <param name="model">パーツ情報を指定します。</param>
		/// <returns>ディスクコントローラの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskControllerCollection Enumerate(Model.Parts model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				// The message is the NOT_APPOINT_IDENTIFIER resource formatted with the text
				// model.Identifier; a null provider means current-culture formatting.
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskControllerCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();

					// The DAO overload is chosen by the static type of model, here Parts; the
					// Machine and DiskArray methods below differ only in that argument.
					foreach (var diskController in dao.Enumerate(model))
					{
						models.Add(diskController);
					}
				}
				finally
				{
					if (transaction != null) { transaction.Dispose(); }
				}

				// A new collection is built on every call, so changes the caller makes to it do
				// not reach later calls; with no matches it is empty, not null.
				return models;
			}) as DiskControllerCollection;
		}

		/// <summary>機器情報に関連するディスクコントローラ情報の一覧を取得します</summary>
		/// <param name="model">機器情報を指定します。</param>
		/// <returns>ディスクコントローラの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskControllerCollection Enumerate(Model.Machine model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskControllerCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();

					foreach (var diskController in dao.Enumerate(model))
					{
						models.Add(diskController);
					}
				}
				finally
				{
					// Disposal happens whether the loop finishes or the DAO throws.
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DiskControllerCollection;
		}

		/// <summary>ディスクアレイ情報に関連するディスクコントローラ情報の一覧を取得します</summary>
		/// <param name="model">ディスクアレイ情報を指定します。</param>
		/// <returns>ディスクコントローラの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static DiskControllerCollection Enumerate(Model.DiskArray model)
		{
			return TryInvoke(() =>
			{
				if (model == null) { throw new ArgumentNullException("model"); }
				if (model.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier")); }

				var models = new DiskControllerCollection();
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();

					foreach (var diskController in dao.Enumerate(model))
					{
						models.Add(diskController);
					}
				}
				finally
				{
					// As in the other methods, the null check avoids a second exception when no
					// transaction object exists.
					if (transaction != null) { transaction.Dispose(); }
				}

				return models;
			}) as DiskControllerCollection;
		}
	}
}
