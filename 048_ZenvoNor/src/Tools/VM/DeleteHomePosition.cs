/*
 * Implements "vmop delete-position", which removes a stored home position entry for a VM or VM
 * template group given by its group path. ParseParams accepts one or two positional arguments and
 * requires a single -key value. Invoke resolves the group from the full list of group view items
 * and optionally resolves a source host. It then passes the group id, host id and key to the
 * server.
 */
using System;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    #region DeleteHomePosition

    /// <summary>
    /// vmop delete-position コマンド
    /// VM/VMひな形のホームポジション情報を削除する
    /// </summary>
    [Command("vmop delete-position", Help = "COMMANDDeleteHomePosition", Description = "TargetDeleteHomePosition")]
    [CommandConstants(Options = new string[] { "-key" }, MinParamNumber = 3, MaxParamNumber = 4)]
    class DeleteHomePosition : CommandBase
    {
        #region フィールド変数

        // The single -key value; ParseParams fails without it, so it is always set when Invoke
        // runs after a successful parse.
        private string keyword;
        #endregion

        #region プロテクトメソッド

        /// <summary>
        /// コマンド引数のチェックを行います。
        /// </summary>
        /// <param name="args">入力引数</param>
        /// <returns>成功した場合 TRUE</returns>
        protected override bool ParseParams(string[] args)
        {
            // The first argument is the group path and the optional second one names the source
            // host.
            if (this.CommandParams.Length < 1 || this.CommandParams.Length > 2)
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ParameterNumberError);
                return false;
            }

            // -key must be present with exactly one value; a wrong count and a missing key report
            // different messages.
            if (this.OptionParamTable.ContainsKey("-key"))
            {
                if (this.OptionParamTable["-key"].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-key");
                    return false;
                }
                this.keyword = this.OptionParamTable["-key"][0];
            }
            else
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-key");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 呼び出し
        /// </summary>
        /// <returns>コマンドの結果文字列</returns>
        protected override string Invoke()
        {
            // 引数
            string vmGroupPath = this.CommandParams[0].Replace('/', '\\');
            Guid vmGroupId, ownerGroupId;

            // 引数
            Guid vmsId = Guid.Empty;
            Guid vmId = Guid.Empty;

            // グループ、ＶＭホストの一覧を取得しておく
            TreeNodeItem[] viewItemArray = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);

            // GroupPathからVM/VMひな形グループを解決する
            TreeNodeItem selected = VmOperationUtility.SelectGroupNode(viewItemArray, vmGroupPath);
            vmGroupId = selected.Guid;

            // VM/VMひな形グループの Owner グループID, VMID
            if (selected.GroupType == ServerGroupType.VM)
            {
                // For a VM node the parent group is the owner and the node itself is the VM; for
                // any other node the node is the owner and vmId stays Guid.Empty.
                ownerGroupId = selected.ParentId;
                vmId = vmGroupId;
            }
            else
            {
                ownerGroupId = vmGroupId;
            }


            // VM/VMひな形の移動元ホストID (省略時、Empty)
            if (this.CommandParams.Length > 1)
            {
                // Without a second argument vmsId stays Guid.Empty.
                vmsId = VmOperationUtility.GetSourceHostId(viewItemArray, this.CommandParams[1], ownerGroupId, vmId);
            }

            // ホームポジション情報を削除する
            Context.Instance.Proxy.DeleteHomePosition(vmGroupId, vmsId, this.keyword);

            // 返り値はなし
            return null;
        }
        #endregion
    }
    #endregion
}
