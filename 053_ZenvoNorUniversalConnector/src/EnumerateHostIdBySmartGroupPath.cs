/*
 * Returns the IDs of the server definitions that SmartGroupUtility.CollectHostIdBySmartGroupPath
 * finds for a group path and a smart-group path, both stored in ParameterList by the constructor.
 * The lookup runs inside a configuration-database transaction that is never committed, and the
 * operation requires only the UserRead account type.
 */
using System;
using System.Collections.Generic;
using CMGrp = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using SM = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// サーバ定義IDを列挙する。
    /// </summary>
    internal class EnumerateHostIdBySmartGroupPath : OperationContract<IEnumerable<Guid>>
    {
        #region クラスキー

        /// <summary>
        /// リソースグループ配下のHost取得用。
        /// </summary>
        const string groupPathParamKey = "groupPath";

        /// <summary>
        /// スマートグループ配下のHostIDを求める。
        /// </summary>
        const string smartGroupPathParamKey = "smartGroupPath";

        #endregion

        #region プロパティ

        protected override UserAccountType Authority
        {
            get { return UserAccountType.UserRead; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化済みのコンストラクタです。
        /// </summary>
        /// <param name="groupPath">グループのパス</param>
        /// <param name="smartGroupPath">スマートグループのパス</param>
        public EnumerateHostIdBySmartGroupPath(string groupPath, string smartGroupPath)
        {
            ParameterList[groupPathParamKey] = groupPath;
            ParameterList[smartGroupPathParamKey] = smartGroupPath;
        }

        #endregion

        #region 実行メソッド

        /// <summary>処理の本体</summary>
        protected override IEnumerable<Guid> InvokeImpl()
        {
            List<Guid> hostIds = null;

            using (CMGrp.Transaction transaction = CMGrp.Cmdb.Default.GetTransaction())
            {
                // The result is copied into a List while the transaction is still open, so it is
                // fully read before the transaction is disposed and the caller receives a finished
                // list.
                hostIds = new List<Guid>((SmartGroupUtility.CollectHostIdBySmartGroupPath(transaction,
                    (string)ParameterList[groupPathParamKey],
                    (string)ParameterList[smartGroupPathParamKey])));
            }
            return hostIds;
        }
        #endregion
    }
}
