/*
 * Read-only operation, at group administrator authority, that returns the parts records of one
 * type. The type passed to the constructor is kept in a field and handed to the parts DAO inside a
 * transaction that is not committed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 部位種類別部位情報一覧取得処理
    /// </summary>
    internal class EnumeratePartsByType : OperationContract<IEnumerable<Parts>>
    {
        #region プロパティ

        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupAdministrator; }
        }

        #endregion

        #region 定数定義
        /// <summary>
        /// 部位種類キー
        /// </summary>
        private PartsType Type;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">部位種類</param>
        public EnumeratePartsByType(PartsType type)
        {
            // Kept in a field rather than in ParameterList.
            Type = type;
        }

        /// <summary>
        /// 部位種類別部位情報一覧取得を行う
        /// </summary>
        /// <returns>部位情報一覧</returns>
        protected override IEnumerable<Parts> InvokeImpl()
        {
            using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Parts partsDao = tran.GetDao<ConfigurationManagement.Dao.Parts>();
                // The result is returned from inside the using block, so the transaction is
                // disposed as the method returns.
                return partsDao.Enumerate(Type);
            }
        }
    }
}
