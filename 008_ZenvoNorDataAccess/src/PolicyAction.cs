/*
 * Reads all parameter records of one policy setting action. It wraps a lambda in a ModifyCommand,
 * runs it through the inherited TryInvoke, and casts the result back to a
 * PolicyParametersCollection.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// PolicyAction テーブルの機能
    /// PolicyAction テーブルへのアクセス機能を実装しています。
    /// </summary>
    public class PolicyAction : DataAccessBase<ZenvoNor.Model.PolicyAction, PolicyActionCollection>
    {
        ///<summary>
        /// 指定されたポリシー設定情報アクション情報を一括で読み込みます
        ///</summary>
        ///<param name="policySetting">ポリシー設定</param>
        ///<returns>ポリシー設定情報アクション情報</returns>
        public static PolicyActionCollection Enumerate(ZenvoNor.Model.PolicySetting policySetting)
        {
            // The "as" cast gives null instead of throwing if TryInvoke returns anything other
            // than a PolicyActionCollection.
            return TryInvoke(new ModifyCommand(
                () =>
                {
                    // The check is inside the lambda, so it runs only when the command is
                    // executed, not when it is built.
                    if (policySetting == null) throw new ArgumentNullException("policySetting");

                    //返却用のコレクション
                    PolicyActionCollection retCollection = new PolicyActionCollection();

                    // The transaction is disposed at the end of this block, after the DAO results
                    // have been enumerated.
                    using (var trans = Cmdb.Default.GetTransaction())
                    {
                        // PolicyAction テーブルにアクセスするクラス
                        var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.PolicyAction>();

                        //ポリシー設定のアクション情報を取得
                        var list = dao.Enumerate(policySetting);
                        // If the DAO yields no records, an empty collection is returned rather
                        // than null.
                        foreach (var record in list)
                        {
                            retCollection.Add(record);
                        }
                    }
                    //返却値の作成
                    return retCollection;
                })) as PolicyActionCollection;
        }
    }
}//namespace ZenvoNor.DataAccess
