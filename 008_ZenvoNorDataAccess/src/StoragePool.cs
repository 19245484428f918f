using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
	/// <summary>
	/// ストレージプール情報にアクセスするためのメソッドを提供します。
	/// </summary>
	public class StoragePool : DataAccessBase<ZenvoNor.Model.StoragePool, StoragePoolCollection>
	{
		/// <summary>
		/// 引数で指定された ID のストレージプールを返します。
		/// 指定した ID が存在しない場合は null を返します。
		/// </summary>
		/// <param name="targetId">取得するストレージプールの ID.</param>
		/// <returns>指定した ID に該当するストレージプール.</returns>
		public static ZenvoNor.Model.StoragePool Read(Guid targetId)
		{
			return TryInvoke(delegate()
			{
				if (targetId == Guid.Empty)
				{
					throw new ArgumentNullException("targetId");
				}

				using (Transaction t = Cmdb.Default.GetTransaction())
				{
					return t.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>().Read(targetId);
				}
			}) as ZenvoNor.Model.StoragePool;
		}
	}
}
