using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Cache
{
    /// <summary>
    /// CMDBキャッシュ: the rows of one CMDB table, read through its DAO on first use and kept for
    /// the factory's life (one request); CmdbCacheFactory.Purge drops them after a change.
    /// </summary>
    /// <typeparam name="TModel">モデルの型</typeparam>
    /// <typeparam name="TDao">そのモデルを列挙するDAOの型</typeparam>
    abstract class CmdbCache<TModel, TDao> : CmdbCacheBase
        where TModel : IExtendedParameters
        where TDao : IDaoBase<TModel>
    {
        private TModel[] list;

        /// <summary>
        /// 全件を取得する
        /// </summary>
        internal IEnumerable<TModel> GetList(Transaction session)
        {
            if (list == null)
            {
                list = session.GetDao<TDao>().Enumerate().ToArray();
            }
            return list;
        }
    }
}
