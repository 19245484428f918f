using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.DataAccess
{
	/// <summary>パーツのデータアクセスクラスです。</summary>
	public class Parts : DataAccessBase<Model.Parts, PartsCollection>
	{
		/// <summary>機器に接続された指定種別のパーツの一覧を取得します。</summary>
		/// <param name="machine">機器情報を指定します。</param>
		/// <param name="partsType">パーツの種別を指定します。</param>
		/// <returns>パーツの一覧情報を返します。</returns>
		/// <exception cref="System.ArgumentNullException">機器情報が指定されていません。</exception>
		public static PartsCollection Enumerate(Model.Machine machine, PartsType partsType)
		{
			return TryInvoke(() =>
			{
				if (machine == null) { throw new ArgumentNullException("machine"); }
				if (machine.Identifier == Guid.Empty) { throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier")); }

				var models = new PartsCollection();
				using (var transaction = Cmdb.Default.GetTransaction())
				{
					var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
					foreach (var parts in dao.Enumerate(machine, partsType))
					{
						models.Add(parts);
					}
				}
				return models;
			}) as PartsCollection;
		}

		/// <summary>パーツ情報を取得します。</summary>
		/// <param name="id">パーツの識別子を指定します。</param>
		/// <returns>パーツ情報を返します。見つからない場合は null を返します。</returns>
		/// <exception cref="System.ArgumentNullException">識別子が指定されていません。</exception>
		public static Model.Parts Read(Guid id)
		{
			return TryInvoke(() =>
			{
				if (id == Guid.Empty) { throw new ArgumentNullException("id"); }
				using (var transaction = Cmdb.Default.GetTransaction())
				{
					return transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>().Read(id);
				}
			}) as Model.Parts;
		}

		/// <summary>パーツグループからパーツの接続を解除します。</summary>
		/// <param name="partsGroup">パーツグループを指定します。</param>
		/// <param name="partsList">接続を解除するパーツの一覧を指定します。</param>
		/// <exception cref="System.ArgumentNullException">パーツグループまたはパーツの一覧が指定されていません。</exception>
		public static void Disconnect(Model.PartsGroup partsGroup, PartsCollection partsList)
		{
			TryInvoke(() =>
			{
				if (partsGroup == null) { throw new ArgumentNullException("partsGroup"); }
				if (partsList == null) { throw new ArgumentNullException("partsList"); }
				using (var transaction = Cmdb.Default.GetTransaction())
				{
					transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>().Disconnect(partsGroup, partsList);
					transaction.Commit();
				}
				return true;
			});
		}
	}
}
