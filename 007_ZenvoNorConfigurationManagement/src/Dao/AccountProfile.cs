/*
 * Manages account profile rows keyed by a parent element identifier. One method deletes every row
 * for a parent, and the other lists the rows whose parent is a given OS custom setting. The delete
 * runs inside the inherited ModifyModel and the read inside EnumerateModel, each as a delegate
 * wrapping a single adapter call.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.AccountProfileTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// アカウントプロファイル のデータアクセスを行うクラスです
    /// </summary>
    public class AccountProfile : Element<ZenvoNor.Model.AccountProfile>    
    {
        #region Constructor & Initialize
        /// <summary>
        /// コンストラク
        /// </summary>
        /// <param name="session">Transaction</param>
        internal AccountProfile(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_AccountProfileTableAdapter>();
        }
        #endregion

        #region Method
        /// <summary>
        /// オブジェクトに関連するすべてのプロファイル情報を削除します。
        /// </summary>
        /// <param name="elementId">オブジェクトに関連するアカウントプロファイル情報を持つ規定のプロパティ ID 属性値。</param>
        public void DeleteRelated(System.Guid elementId)
        {
            // Removes all rows whose parent id equals elementId; no argument check is made, and a
            // parent with no profiles simply has nothing to delete.
            ModifyModel(delegate()
            {
                ((TBL_AccountProfileTableAdapter)TableAdapter).DeleteByParentId(elementId);
            });
        }

        /// <summary>
        /// OSカスタム設定に紐づく
        /// オブジェクトのリストを返します
        /// </summary>
        /// <param name="model">取得するためのモデル</param>
        /// <returns>オブジェクトのリスト</returns>
        public IEnumerable<ZenvoNor.Model.AccountProfile> Enumerate(ZenvoNor.Model.OsCustomSetting model)
        {
            return this.EnumerateModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The OS custom setting's Identifier is used as the parent key, so this lists
                // exactly the rows that DeleteRelated(model.Identifier) would remove.
                return ((TBL_AccountProfileTableAdapter)TableAdapter).EnumerateByParentId(model.Identifier);
            });
        }
        #endregion Method
    }
}
