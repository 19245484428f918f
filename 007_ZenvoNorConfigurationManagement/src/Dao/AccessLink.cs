/*
 * Reads the access link rows for a device VLAN through the session's TBL_AccessLinkTableAdapter,
 * passing the whole model to the adapter inside a delegate run by the inherited EnumerateModel.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.AccessLinkTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// アクセスリンク のデータアクセスを行うクラスです
    /// </summary>
    public class AccessLink : Element<ZenvoNor.Model.AccessLink>
    {
        #region Constructor & Initialize
        internal AccessLink(Transaction session)
            : base(session)
        {
            // Fetched from the session once, at construction; Enumerate casts TableAdapter back to
            // this concrete type to call its query.
            TableAdapter = session.GetAdapter<TBL_AccessLinkTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// vlanPortIdに紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.AccessLink> Enumerate(ZenvoNor.Model.DeviceVlan model)
        {
            return this.EnumerateModel(delegate()
            {
                // The check runs inside the delegate, so a null model fails only when
                // EnumerateModel invokes it.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_AccessLinkTableAdapter)TableAdapter).Enumerate(model);
            });
        }
        #endregion
    }
}
