/*
 * Looks up a single disk array model by identifier, by disk controller or by disk volume. Each
 * method validates its input, opens a Cmdb.Default transaction, reads through the DiskArray DAO
 * and returns the value through TryInvoke. The as cast on each result turns a value of another
 * type into null.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess
{
	/// <summary>ディスクアレイのデータアクセスクラスです。</summary>
	public class DiskArray : DataAccessBase<Model.DiskArray, DiskArrayCollection>
	{
		/// <summary>指定した対象に関連するディスクアレイ情報を取得します。</summary>
		/// <param name="targetId">関連を取得する対象の識別子を指定します。</param>
		/// <returns>ディスクアレイ情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static Model.DiskArray Read(Guid targetId)
		{
			return TryInvoke(() =>
			{
				// An empty targetId fails before the store is touched and is reported as
				// ArgumentNullException.
				if (targetId == Guid.Empty) { throw new ArgumentNullException("targetId"); }

				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();

					Model.DiskArray model = dao.Read(targetId);
					return model;
				}
			}) as Model.DiskArray;
		}

		/// <summary>指定したディスクコントローラーに関連するディスクアレイ情報を取得します</summary>
		/// <param name="diskController">ディスクコントローラーに関連するディスクアレイを取得する対象のディスクコントローラーを指定します。</param>
		/// <returns>ディスクアレイ情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static Model.DiskArray Read(Model.DiskController diskController)
		{
			return TryInvoke(() =>
			{
				if (diskController == null) { throw new ArgumentNullException("diskController"); }
				if (diskController.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "diskController.Identifier")); }

				// The model is declared outside try so the value read inside it can be returned
				// after finally has disposed the transaction. Definite assignment holds because
				// the return is reached only after the assignment succeeded.
				Model.DiskArray model;
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();

					model = dao.Read(diskController);
				}
				finally
				{
					if (transaction != null) { transaction.Dispose(); }
				}

				return model;
			}) as Model.DiskArray;
		}

		/// <summary>指定したディスクボリュームに関連するディスクアレイ情報を取得します</summary>
		/// <param name="diskVolume">ディスクボリュームに関連するディスクアレイを取得する対象のディスクボリュームを指定します。</param>
		/// <returns>ディスクアレイ情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子に空の値が指定されています。</exception>
		public static Model.DiskArray Read(Model.DiskVolume diskVolume)
		{
			return TryInvoke(() =>
			{
				if (diskVolume == null) { throw new ArgumentNullException("diskVolume"); }
				// A null volume gives ArgumentNullException, and an empty volume identifier gives
				// ArgumentException.
				if (diskVolume.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "diskVolume.Identifier")); }

				Model.DiskArray model;
				var transaction = Cmdb.Default.GetTransaction();
				try
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();

					model = dao.Read(diskVolume);
				}
				finally
				{
					// The null check keeps finally from raising a second exception when no
					// transaction object exists.
					if (transaction != null) { transaction.Dispose(); }
				}

				return model;
			}) as Model.DiskArray;
		}
	}
}
