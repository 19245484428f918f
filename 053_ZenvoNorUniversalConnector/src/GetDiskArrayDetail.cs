/*
 * Returns the disk array detail record for one array ID through a single DAO read inside a CMDB
 * transaction. The ID travels through ParameterList under the key diskArrayId: the constructor
 * stores it and InvokeImpl casts it back, so both must use the same key and a Guid value. Whatever
 * the read yields, including no record, is passed back unchanged.
 */
using System;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ディスクアレイ情報取得処理規定クラス
    /// </summary>
    internal class GetDiskArrayDetail : OperationContract<Model.DiskArrayDetail>
    {
        #region Constants

        /// <summary>ディスクアレイID格納キー</summary>
        private const string diskArrayIdParamKey = "diskArrayId";

        #endregion


        /// <summary>
        /// 要求ユーザ権限を返却します。
        /// </summary>
        protected override UserAccountType Authority
        {
            // A read-only lookup, so the lowest viewing authority is required.
            get { return UserAccountType.Viewer; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskArryId">操作対象となるディスクアレイのID</param>
        public GetDiskArrayDetail(Guid diskArryId)
        {
            // 各処理種別ごとのパラメータ格納
            ParameterList[diskArrayIdParamKey] = diskArryId;
        }


        /// <summary>
        /// 処理実施本体
        /// </summary>
        /// <returns></returns>
        protected override Model.DiskArrayDetail InvokeImpl()
        {
            // ディスクアレイID
            Guid diskArrayId = (Guid)ParameterList[diskArrayIdParamKey];

            // トランザクション開始
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // オブジェクト生成
                DiskArrayDetail daoDiskArray = tx.GetDao<DiskArrayDetail>();

                // ディスクアレイ情報を返却
                return daoDiskArray.Read(diskArrayId);
            }
        }
    }
}
