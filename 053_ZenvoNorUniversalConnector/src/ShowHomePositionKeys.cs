/*
 * Returns the home-position keys for a server group as an array. It resolves the group through the
 * base's GetGroupModel, which throws if the group is missing, then copies HomePositionUtil's key
 * collection into a list and then into an array.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ホームポジションキー表示API
    /// </summary>
    /// <remarks>
    /// 指定したグループの親グループに登録されているホームポジションのキーワード一覧を表示する。
    /// </remarks>
    internal class ShowHomePositionKeys : ShowHomePositonBase<string[]>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShowHomePositionKeys(Guid groupId)
        {
            ParameterList[groupIdParamKey] = groupId;
        }

        protected override string[] InvokeImpl()
        {
            var groupId = (Guid)ParameterList[groupIdParamKey];

            // サーバグループを取得できるかチェック
            var model = GetGroupModel(groupId);

            // ホームポジションからキーを取る
            var util = new HomePositionUtil(model);
            var set = util.GetKeys();
            var list = new List<string>(set);

            return list.ToArray();
        }
    }
}
