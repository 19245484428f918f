/*
 * Policy parameter data access with a single query, the parameters of a policy action, run through
 * TBL_PolicyParametersTableAdapter inside an EnumerateModel command. The class adds no Delete
 * override, so PolicyAction.Delete removes each parameter with the inherited Delete. This is the
 * bottom of the chain that Policy.Delete starts.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PolicyParametersTableAdapters;

/**
 * @file   PolicyParameters.cs
 *
 * @brief  PolicyParameters クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     *  @brief  ポリシーパラメータの管理機能を提供します。
     */
    public class PolicyParameters : Element<ZenvoNor.Model.PolicyParameters> {

        /**
         *  @brief  Transaction を保持するインスタンスを初期化します。
         *
         *  @param[in]  session  Transaction インスタンス
         */
        internal PolicyParameters(Transaction session) :
            base(session)
        {
            TableAdapter =
                session.GetAdapter<TBL_PolicyParametersTableAdapter>();
        }

        /**
         *  @brief  ポリシーアクションに紐づくポリシーパラメータすべてを取得します。
         *
         *  @param[in]  model  ポリシーアクション
         *
         *  @return  ポリシーパラメータの列挙。
         */
        public IEnumerable<ZenvoNor.Model.PolicyParameters> Enumerate(
            ZenvoNor.Model.PolicyAction model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PolicyParameters>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // PolicyAction.Delete iterates this result and deletes each returned row.
                    return ((TBL_PolicyParametersTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
