/*
 * Serves operator requests for the home-position data attached to a server group. A shared
 * abstract base holds the group-id key and GetGroupModel, which reads the group from the
 * configuration DB and throws ArgumentException when it is missing. ShowHomePosition checks the
 * keyword length after that lookup, then returns the positions HomePositionUtil finds for that
 * keyword.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Derived operations store a Guid under groupIdParamKey and call GetGroupModel before using
    /// HomePositionUtil.
    /// </summary>
    internal abstract class ShowHomePositonBase<T> : OperationContract<T>
    {
        protected const string groupIdParamKey = "groupId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// グループIDからサーバグループ資源の構成情報モデルを得る。
        /// サーバグループは「最初にユーザが指定した親階層」がHomePosition機能ではサーバグループ資源の扱いになるので、
        /// 引数にはその子階層を指定する想定となっている。
        /// </summary>
        protected ServerGroup GetGroupModel(Guid groupId)
        {
            //DBアクセス
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // The group is returned after the using block disposes the transaction, so only
                // the model read within it is used afterwards.
                ConfigurationManagement.Dao.ServerGroup dao = tran.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                ServerGroup group = dao.Read(groupId);

                if (group == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }
                return group;
            }
        }
    }

    /// <summary>
    /// ホームポジション表示API
    /// </summary>
    /// <remarks>
    /// 指定したグループの親グループに登録されているホームポジションのキーワード一覧を表示する
    /// </remarks>
    internal class ShowHomePosition : ShowHomePositonBase<Dictionary<ServerDefinition, ServerDefinition>>
    {
        const string keywordParamKey = "keyword";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShowHomePosition(Guid groupId, string keyword)
        {
            // The keyword is not checked here; it must be non-null, because InvokeImpl reads its
            // Length.
            ParameterList[groupIdParamKey] = groupId;
            ParameterList[keywordParamKey] = keyword;
        }

        protected override Dictionary<ServerDefinition, ServerDefinition> InvokeImpl()
        {
            var groupId = (Guid)ParameterList[groupIdParamKey];
            var keyword = (string)ParameterList[keywordParamKey];

            // サーバグループを取得できるかチェック
            var model = GetGroupModel(groupId);

            // The group lookup runs first, so an unknown group is reported before an overlong
            // keyword.
            if (keyword.Length > HomePositionUtil.MaxKeywordLength)
            {
                //キーワードのサイズが上限を超えている
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageDataIsTooLong, keywordParamKey));
            }
            HomePositionUtil homePositionUtil = new HomePositionUtil(model);

            //指定したグループの親グループに登録されているホームポジションのキーワード一覧の配信元と配信先の一覧を返す
            var map = homePositionUtil.GetPositions(keyword);

            return map;
        }
    }
}
