/*
 * Returns the top-level group above a given group, with its DefaultPassword passed through
 * UserManagement.ReplacePassword before the group is returned.
 */
using System;
using C = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ルートグループを取得するクラス
    /// </summary>
    internal class GetTopGroup : OperationContract<ZenvoNor.Model.ServerGroup>
    {

        private Guid groupId;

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
        /// <param name="serverGroupId">対象のサーバグループID</param>
        public GetTopGroup(Guid serverGroupId)
        {
            this.groupId = serverGroupId;
        }

        #endregion Constructor

        #region InvokeImpl

        /// <summary>
        /// グループの最上部グループ情報を取得する
        /// </summary>
        /// <returns>最上階層のグループ</returns>
        protected override ZenvoNor.Model.ServerGroup InvokeImpl()
        {
            using (C.Transaction t = C.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                // Both the group and its top group must be found; if either read returns null,
                // control leaves the using block and reaches the not-found exception.
                ZenvoNor.Model.ServerGroup group = dao.Read(this.groupId);

                if (group != null)
                {
                    ZenvoNor.Model.ServerGroup topGroup = dao.ReadTop(group);
                    if (topGroup != null)
                    {
                        // The replaced value is written onto the object returned by ReadTop, so
                        // this operation never returns the DefaultPassword as read from the DAO.
                        topGroup.DefaultPassword = UserManagement.ReplacePassword(topGroup.DefaultPassword);
                        return topGroup;
                    }
                }
            }

            throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
        }

        #endregion InvokeImpl

    }

}
