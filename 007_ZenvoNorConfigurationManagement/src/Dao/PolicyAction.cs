/*
 * Policy action data access: it lists the actions of a policy setting and deletes an action
 * together with its parameters. The Delete override removes each PolicyParameters row returned for
 * the action, one inherited Delete per row inside a ModifyModel command. Only then does it call
 * the inherited Delete for the action itself. PolicySetting.Delete relies on this to clear an
 * action's parameters before the action goes.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PolicyActionTableAdapters;

/**
 * @file   PolicyAction.cs
 *
 * @brief  PolicyAction クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     *  @brief  ポリシーアクションの管理機能を提供します。
     */
    public class PolicyAction : Element<ZenvoNor.Model.PolicyAction> {

        /**
         *  @brief  Transaction を保持するインスタンスを初期化します。
         *
         *  @param[in]  session  Transaction インスタンス
         */
        internal PolicyAction(Transaction session) :
            base(session)
        {
            TableAdapter =
                session.GetAdapter<TBL_PolicyActionTableAdapter>();
            ExtendedParameterFlag = true;
        }

        public override void Delete(ZenvoNor.Model.PolicyAction model)
        {
            // This check runs before the command, so a null action never reaches the parameter
            // lookup or base.Delete.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(new ModifyCommand(
                () =>
                {
                    PolicyParameters dao = Session.GetDao<PolicyParameters>();
                    IEnumerable<ZenvoNor.Model.PolicyParameters> parameters = dao.Enumerate(model);
                    foreach (ZenvoNor.Model.PolicyParameters parameter in parameters)
                    {
                        dao.Delete(parameter);
                    }
                }
            ));

            base.Delete(model);
        }

        /**
         *  @brief  ポリシー設定に紐づくポリシーアクションすべてを取得します。
         *
         *  @param[in]  model  ポリシー設定
         *
         *  @return  ポリシーアクションの列挙。
         */
        public IEnumerable<ZenvoNor.Model.PolicyAction> Enumerate(
            ZenvoNor.Model.PolicySetting model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PolicyAction>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Keyed by the policy setting, this result is what PolicySetting.Delete walks
                    // to delete actions one at a time.
                    return ((TBL_PolicyActionTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
