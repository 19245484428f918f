/*
 * Declares one operation, Reload, taking a model constrained to IExtendedParameters.
 */
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public interface IReloadable<T> where T : IExtendedParameters
    {
        /// <summary>
        /// モデルの更新、情報の更新。
        /// </summary>
        /// <param name="model">Model.</param>
        void Reload(T model);
    }
}
