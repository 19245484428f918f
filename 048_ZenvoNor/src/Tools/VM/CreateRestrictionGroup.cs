/*
 * Creates a named restriction group under an existing group. ParseParams stores the group path,
 * with forward slashes turned into backslashes, and the new name. Invoke then loads the whole
 * GroupView tree, finds the group through VmOperationUtility and registers the restriction group
 * there with no member ids.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    /// <summary>
    /// VM制限用のグループを作成するクラスです。
    /// </summary>
    [Command("vmop create-group",
             Help = "COMMANDCreateRestrictionGroup",
             Description = "TargetCreateRestrictionGroup")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class CreateRestrictionGroup : CommandBase
    {
        private string groupName;
        private string restGroupName;

        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly two positional values are accepted: the group path and the restriction group
            // name.
            if (CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Converting slashes lets either separator be used in the group path.
            groupName = CommandParams[0].Replace('/', '\\');
            restGroupName = CommandParams[1];

            return true;
        }

        /// <summary>
        /// 駆動部です。
        /// </summary>
        protected override string Invoke()
        {
            // ツリー情報をすべて取得する
            TreeNodeItem[] trees = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);

            // グループを位置を取得
            TreeNodeItem group = VmOperationUtility.GetGroupForRestrictionGroup(trees, groupName);

            // 制限グループを設定する
            Context.Instance.Proxy.SetRestrictionGroup(Guid.Empty, group.Guid, restGroupName, new Guid[0]);

            return null;
        }
    }
}
