/*
 * Reads disk volume records from the configuration store, either one record by ID or all the
 * children of a disk array, disk controller or server definition. Each public method checks its
 * argument inside a delegate passed to TryInvoke from the base class. The delegate then opens a
 * transaction from the default Cmdb, gets the disk volume DAO from it and builds the result. The
 * object that TryInvoke returns is cast back to the expected type.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
	/// <summary>
	/// ディスクボリューム情報にアクセスするためのメソッドを提供します。
	/// </summary>
	public class DiskVolume : DataAccessBase<ZenvoNor.Model.DiskVolume, DiskVolumeCollection>
	{

		/// <summary>
		/// 引数で指定された ID のディスクボリュームを返します。
		/// 指定した ID が存在しない場合は null を返します。
		/// </summary>
		/// <param name="targetId">取得するディスクボリュームの ID.</param>
		/// <returns>指定した ID に該当するディスクボリューム.</returns>
		public static ZenvoNor.Model.DiskVolume Read(Guid targetId)
		{
			// TryInvoke runs the anonymous method and returns an object, which is converted with
			// as, so a value of another type arrives as null rather than throwing; the argument
			// check below also runs inside the delegate, after TryInvoke has been entered.
			return TryInvoke(delegate()
			{
				// An empty Guid is reported as ArgumentNullException, whereas the Enumerate
				// overloads report an empty parent Identifier as ArgumentException.
				if (targetId == Guid.Empty)
				{
					throw new ArgumentNullException("targetId");
				}

				// Declared outside the using block so the value can still be returned after the
				// transaction has been disposed.
				ZenvoNor.Model.DiskVolume result;
				using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ZenvoNor.ConfigurationManagement.Dao.DiskVolume dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
					// Only Read passes the DAO result through AppendTagToModel; the Enumerate
					// overloads add the DAO items to their result unchanged.
					result = dao.AppendTagToModel(dao.Read(targetId));
				}

				return result;
			}) as ZenvoNor.Model.DiskVolume;
		}

		/// <summary>
		/// 引数で指定された親の子供であるディスクボリュームのコレクションを返します。
		/// 該当するディスクボリュームが存在しない場合は空のコレクションを返します。
		/// </summary>
		/// <param name="model">コレクションを取得する対象の親.親のIdentifierが条件になります。</param>
		/// <returns>見つかったディスクボリュームのコレクション.</returns>
		public static DiskVolumeCollection Enumerate(ZenvoNor.Model.DiskArray model)
		{
			return TryInvoke(delegate()
			{
				if (model == null)
				{
					throw new ArgumentNullException("model");
				}

				// The parent's Identifier is the query condition, so a parent whose Identifier is
				// an empty Guid is rejected before any transaction is opened.
				if (model.Identifier == Guid.Empty)
				{
					throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier"));
				}
				// Created before the transaction, so a parent with no disk volumes yields an empty
				// collection.
				DiskVolumeCollection result = new DiskVolumeCollection();

				using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ZenvoNor.ConfigurationManagement.Dao.DiskVolume dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
					// Each item is copied into a new DiskVolumeCollection, so the caller gets that
					// type whatever enumerable the DAO returns, and the copy is finished before
					// the transaction is disposed.
					foreach (ZenvoNor.Model.DiskVolume i in dao.Enumerate(model))
					{
						result.Add(i);
					}
				}

				return result;
			}) as DiskVolumeCollection;
		}

		/// <summary>
		/// 引数で指定された親の子供であるディスクボリュームのコレクションを返します。
		/// 該当するディスクボリュームが存在しない場合は空のコレクションを返します。
		/// </summary>
		/// <param name="model">コレクションを取得する対象の親.親のIdentifierが条件になります。</param>
		/// <returns>見つかったディスクボリュームのコレクション.</returns>
		public static DiskVolumeCollection Enumerate(ZenvoNor.Model.DiskController model)
		{
			return TryInvoke(delegate()
			{
				if (model == null)
				{
					throw new ArgumentNullException("model");
				}

				if (model.Identifier == Guid.Empty)
				{
					throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier"));
				}
				DiskVolumeCollection result = new DiskVolumeCollection();

				using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ZenvoNor.ConfigurationManagement.Dao.DiskVolume dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
					// Same steps as the DiskArray overload; the parent's static type selects the
					// matching dao.Enumerate overload at compile time.
					foreach (ZenvoNor.Model.DiskVolume i in dao.Enumerate(model))
					{
						result.Add(i);
					}
				}

				return result;
			}) as DiskVolumeCollection;
		}

		/// <summary>
		/// 引数で指定された親の子供であるディスクボリュームのコレクションを返します。
		/// 該当するディスクボリュームが存在しない場合は空のコレクションを返します。
		/// </summary>
		/// <param name="model">コレクションを取得する対象の親.親のIdentifierが条件になります。</param>
		/// <returns>見つかったディスクボリュームのコレクション.</returns>
		public static DiskVolumeCollection Enumerate(ZenvoNor.Model.ServerDefinition model)
		{
			return TryInvoke(delegate()
			{
				if (model == null)
				{
					throw new ArgumentNullException("model");
				}

				if (model.Identifier == Guid.Empty)
				{
					throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier"));
				}
				DiskVolumeCollection result = new DiskVolumeCollection();

				using (Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					ZenvoNor.ConfigurationManagement.Dao.DiskVolume dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
					// Same steps again, with a server definition as the parent.
					foreach (ZenvoNor.Model.DiskVolume i in dao.Enumerate(model))
					{
						result.Add(i);
					}
				}

				return result;
			}) as DiskVolumeCollection;
		}
	}
}
