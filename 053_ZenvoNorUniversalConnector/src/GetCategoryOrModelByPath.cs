/*
 * Resolves a full path to a model: a path ending at a category yields that category's default
 * model, and any other group found is returned as it is. ValidateParameter rejects a null or empty
 * path. InvokeImpl looks the path up in one read transaction and throws an ArgumentException when
 * nothing results.
 */
using System;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 最後のパスが分類名で指定された場合は、その分類に属するデフォルトのモデルを取得し、
    /// 最後のパスが、モデル名で指定された場合は、同名のモデルを返却するクラス
    /// </summary>
    internal class GetCategoryOrModelByPath : OperationContract<ZenvoNor.Model.ServerGroup>
    {

        #region 変数
        private string fullPath;

        #endregion Vairables

        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fullPath">パス</param>
        public GetCategoryOrModelByPath(string fullPath)
        {
            this.fullPath = fullPath;
        }

        #endregion Constructor

        #region InvokeImpl

        
        /// <summary>
        /// パラメータを検証する
        /// </summary>
        protected override void ValidateParameter()
        {
            if (string.IsNullOrEmpty(this.fullPath))
            {
                // The message is the localized argument-error text with fullPath filled in as the
                // parameter name.
                throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), "fullPath"));
            }
        }

        /// <summary>
        /// パスによるカテゴリの取得を行う。
        /// </summary>
        /// <returns>取得したグループ</returns>
        protected override ZenvoNor.Model.ServerGroup InvokeImpl()
        {
            Logger.DebugLogging(DLevel.Detail, "fullPath : " + fullPath);

            ZenvoNor.Model.ServerGroup group = null;

            using (C.Transaction t = C.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                group = serverGroupDao.GetByFullPath(this.fullPath);

                // A path that ends at a category is swapped for that category's default model;
                // a model (this version's General, VM or VMServer group) is returned as found.
                if (group != null && group.Type == ServerGroupType.Category)
                {
                    // If GetDefaultModel gives null, group becomes null and the not-found
                    // exception below is thrown.
                    group = serverGroupDao.GetDefaultModel(group);
                }
            }

            // Checked after the transaction closes, covering both an unknown path and a category
            // whose default model lookup returned null.
            if (group == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
            }

            // Only a found group is logged here; the requested path is logged at the start
            // whatever the outcome.
            Logger.ServerGroupLogging(group);

            return group;
        }


        #endregion InvokeImpl
    }
}
