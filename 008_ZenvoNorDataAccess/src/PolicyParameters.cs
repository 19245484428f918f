/*
 * Loads every parameter record for one policy setting action. Control passes from Enumerate into a
 * ModifyCommand lambda executed by the inherited TryInvoke, which opens a transaction, queries the
 * parameters DAO and copies its rows into a new collection.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// PolicyParameters テーブルの機能
    /// PolicyParameters テーブルへのアクセス機能を実装しています。
    /// </summary>
    public class PolicyParameters : DataAccessBase<ZenvoNor.Model.PolicyParameters, PolicyParametersCollection>
    {
        ///<summary>
        /// 指定されたポリシー設定アクションのパラメータ情報を一括で読み込みます
        ///</summary>
        ///<param name="action">ポリシー設定アクション</param>
        ///<returns>ポリシー設定アクションのパラメータ情報</returns>
        public static PolicyParametersCollection Enumerate(ZenvoNor.Model.PolicyAction action)
        {
            // If TryInvoke hands back an object that is not a PolicyParametersCollection, the "as"
            // cast makes this method return null.
            return TryInvoke(new ModifyCommand(
                () =>
                {
                    // A null action fails inside the command body, before any transaction is
                    // opened.
                    if (action == null) throw new ArgumentNullException("action");

                    //返却用のコレクション
                    PolicyParametersCollection retCollection = new PolicyParametersCollection();

                    // All rows are added to the collection inside this using block, before the
                    // transaction is disposed.
                    using (var trans = Cmdb.Default.GetTransaction())
                    {
                        // PolicyParameters テーブルにアクセスするクラス
                        var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.PolicyParameters>();

                        //アクションのパラメータ情報を取得
                        var list = dao.Enumerate(action);
                        // An action with no parameters produces an empty collection.
                        foreach (var record in list)
                        {
                            retCollection.Add(record);
                        }
                    }
                    //返却値の作成
                    return retCollection;
                })) as PolicyParametersCollection;
        }
    }
}//namespace ZenvoNor.DataAccess
