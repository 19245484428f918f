using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Unlike ITableAdapter, these operations return nothing and the interface is public; T must
    /// implement IExtendedParameters.
    /// </summary>
    public interface IDaoBase<T> where T : IExtendedParameters
    {
        /// <summary>
        /// モデルの登録、情報の追加。
        /// </summary>
        /// <param name="model">Model.</param>
        void Create(T model);

        /// <summary>
        /// モデルの更新、情報の更新。
        /// </summary>
        /// <param name="model">Model.</param>
        void Update(T model);

        /// <summary>
        /// モデルの削除、情報の削除。
        /// </summary>
        /// <param name="model">Model.</param>
        void Delete(T model);

        /// <summary>
        /// すべてを返す。
        /// </summary>
        IEnumerable<T> Enumerate();
    }
}
