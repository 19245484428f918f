/*
 * Reads the access control rows that belong to an Acl through the session's
 * TBL_AccessControlTableAdapter, handing the adapter query to the inherited EnumerateModel as a
 * delegate.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.AccessControlTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// アクセス制御 のデータアクセスを行うクラスです
    /// </summary>
    public class AccessControl : Element<ZenvoNor.Model.AccessControl>
    {
        #region Constructor & Initialize
        internal AccessControl(Transaction session)
            : base(session)
        {
            // The adapter is taken from the session once, at construction, and each query below
            // casts TableAdapter back to this concrete type to reach its Enumerate overload.
            TableAdapter = session.GetAdapter<TBL_AccessControlTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// fwFilterIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.AccessControl> Enumerate(ZenvoNor.Model.Acl model)
        {
            return this.EnumerateModel(delegate()
            {
                // The null check sits inside the delegate, so it runs only when EnumerateModel
                // invokes it, not when Enumerate is first called.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_AccessControlTableAdapter)TableAdapter).Enumerate(model);
            });
        }
        #endregion
    }
}
