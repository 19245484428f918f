/*
 * Data access for server dependency records, built on Element<ZenvoNor.Model.ServerDependency>
 * with a TBL_ServerDependencyTableAdapter taken from the owning Transaction. Deletes go through
 * ModifyModel and enumerations through EnumerateModel. Each is handed a delegate that casts the
 * stored TableAdapter back to the concrete adapter type and makes one adapter call. Records can be
 * removed or listed by a ServerDefinition or by a DependencySetting.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.ServerDependencyTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class ServerDependency : Element<ZenvoNor.Model.ServerDependency>
    {
        internal ServerDependency(Transaction session)
            : base(session)
        {
            // The adapter comes from the same session object passed to the base constructor. Every
            // method below casts TableAdapter to this type, so storing any other adapter would
            // make those casts throw InvalidCastException.
            TableAdapter = session.GetAdapter<TBL_ServerDependencyTableAdapter>();
        }

        #region メソッド
        #region Delete

        /// <summary>
        /// サーバ(依存元)を削除します。
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        public void Delete(ZenvoNor.Model.ServerDefinition sdef)
        {
            // The null check runs before ModifyModel, so a null sdef throws before any delegate is
            // handed over.
            Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
            ModifyModel(delegate()
            {
                ((TBL_ServerDependencyTableAdapter)TableAdapter).Delete(sdef);
            });
        }

        /// <summary>
        /// サーバ(依存先)を削除します。
        /// </summary>
        /// <param name="dset">依存元／依存先設定</param>
        public void Delete(ZenvoNor.Model.DependencySetting dset)
        {
            // Same early null check. This overload removes rows through DeleteByDependencySetting
            // rather than Delete.
            Utility.ThrowNullException(Utility.GetMethodName(), dset, "dset");
            ModifyModel(delegate()
            {
                ((TBL_ServerDependencyTableAdapter)TableAdapter).DeleteByDependencySetting(dset);
            });
        }

        #endregion

        #region Enumerate

        /// <summary>
        /// サーバ定義(依存元)に一致するサーバ依存情報を列挙します。
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        /// <returns>サーバ依存情報</returns>
        public IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencySource(ZenvoNor.Model.ServerDefinition sdef)
        {
            return EnumerateModel<ZenvoNor.Model.ServerDependency>(delegate()
            {
                // Unlike Delete, the null check sits inside the delegate, so it fires only when
                // EnumerateModel invokes the delegate, not when this method is called.
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                return ((TBL_ServerDependencyTableAdapter)TableAdapter).EnumerateByDependencySource(sdef);
            });
        }
        /// <summary>
        /// サーバ定義（依存先）に一致するサーバ依存情報を列挙します。
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        /// <returns>サーバ依存情報</returns>
        public IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencyDestination(ZenvoNor.Model.ServerDefinition sdef)
        {
            return EnumerateModel<ZenvoNor.Model.ServerDependency>(delegate()
            {
                // Same deferred check; this matches the server definition on the destination side
                // of the dependency instead of the source.
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                return ((TBL_ServerDependencyTableAdapter)TableAdapter).EnumerateByDependencyDestination(sdef);
            });
        }
        /// <summary>
        /// 依存元／依存先設定に一致するサーバ依存情報を列挙します。
        /// </summary>
        /// <param name="dset">依存元／依存先設定</param>
        /// <returns>サーバ依存情報</returns>
        public IEnumerable<ZenvoNor.Model.ServerDependency> Enumerate(ZenvoNor.Model.DependencySetting dset)
        {
            return EnumerateModel<ZenvoNor.Model.ServerDependency>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), dset, "dset");
                // Filters by the DependencySetting through EnumerateByDependencySetting; the null
                // check is again deferred into the delegate.
                return ((TBL_ServerDependencyTableAdapter)TableAdapter).EnumerateByDependencySetting(dset);
            });
        }

        #endregion

        #endregion

    }
}
