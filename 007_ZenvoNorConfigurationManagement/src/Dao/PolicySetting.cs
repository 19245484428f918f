/*
 * Policy setting data access: it lists the settings of a policy and deletes a setting together
 * with its dependents. The Delete override passes each action returned by PolicyAction.Enumerate
 * to PolicyAction.Delete, which first removes that action's parameters. It then calls the
 * inherited Delete for the setting. Policy.Delete drives this for every setting of a policy being
 * removed.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PolicySettingTableAdapters;
using System.Data.SqlClient;


/**
 * @file   PolicySetting.cs
 *
 * @brief  PolicySetting クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     *  @brief  ポリシー設定の管理機能を提供します。
     */
    public class PolicySetting : Element<ZenvoNor.Model.PolicySetting> {

        /**
         *  @brief  Transaction を保持するインスタンスを初期化します。
         *
         *  @param[in]  session  Transaction インスタンス
         */
        internal PolicySetting(Transaction session) :
            base(session)
        {
            TableAdapter =
                session.GetAdapter<TBL_PolicySettingTableAdapter>();

            // ポリシーに紐づく情報は存在しているかどうかの
            // フラグを立てます。
            ExtendedParameterFlag = true;
        }

        public override void Delete(ZenvoNor.Model.PolicySetting model)
        {
            // This check runs before the command, so a null setting touches neither its actions
            // nor base.Delete.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(new ModifyCommand(
                () =>
                {
                    Dao.PolicyAction actiondao = Session.GetDao<Dao.PolicyAction>();
                    foreach (ZenvoNor.Model.PolicyAction settingAction in
                        actiondao.Enumerate(model))
                    {
                        actiondao.Delete(settingAction);
                    }
                }
            ));

            // This is reached only after the command that deletes the actions has returned.
            base.Delete(model);
        }

        /**
         *  @brief  ポリシーに紐づくポリシー設定すべてを取得します。
         *
         *  @param[in]  model  ポリシー
         *
         *  @return  ポリシー設定の列挙。
         */
        public IEnumerable<ZenvoNor.Model.PolicySetting> Enumerate(
            ZenvoNor.Model.Policy model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PolicySetting>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // Policy.Delete iterates this result and deletes each setting through the
                    // override above.
                    return ((TBL_PolicySettingTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
