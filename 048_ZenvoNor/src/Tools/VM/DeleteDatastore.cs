/*
 * Implements "delete datastore": ParseParams takes the datastore name and the VM server name from
 * the positional arguments. Invoke resolves the server, finds the named datastore among its disk
 * partitions and asks the server to disconnect it. The -nonunmount option turns off the unmount
 * flag sent with that request.
 */
using System.Globalization;
using ZenvoNor.Tools.Group;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command("delete datastore", Help = "COMMANDDeleteDatastore", Description = "TargetDeleteDatastore")]
    [CommandConstants(Options = new string[] { "-nonunmount" }, MinParamNumber = 2, MaxParamNumber = 3)]
    class DeleteDatastore : CommandBase
    {
        #region OPTIONキー
        private const string nonUnmountKey = "-nonunmount";
        #endregion

        #region フィールド変数

        private string datastoreName;
        private string vmsName;
        // Stays true unless -nonunmount is present, and is passed unchanged to
        // DisconnectDatastore.
        private bool enableUnmount = true;
        #endregion

        /// <summary>
        /// コマンド引数のチェックを行います。
        /// </summary>
        /// <param name="args">入力引数</param>
        /// <returns>成功した場合 TRUE</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            // Reads the first two positional arguments without checking their count in this
            // method.
            this.datastoreName = this.CommandParams[0];
            this.vmsName = this.CommandParams[1];

            if (this.OptionParamTable.ContainsKey(nonUnmountKey))
            {
                this.enableUnmount = false;
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// 呼び出し
        /// </summary>
        /// <returns>コマンドの結果文字列</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            System.Guid vmsID = System.Guid.Empty, datastoreID = System.Guid.Empty;
            DataAccess.ViewType viewType;
            int hitcountMember;

            // The server name is turned into backslash form and resolved to a full path; an empty
            // result is reported as a format error.
            string resolvecode = Util.Utility.GetFullPath(this.vmsName.Replace("/", "\\"), out viewType);
            if(string.IsNullOrEmpty(resolvecode))
            {
                throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "VmsName", this.vmsName));
            }

            string[] strtemp = resolvecode.Split(new char[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries);

            vmsID = Util.Utility.GetVMServerIdByVmsName(this.vmsName, out hitcountMember);
            // A name matching more than one VM server is rejected rather than picking one.
            if (hitcountMember > 1)
            {
                throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", this.vmsName));
            }
            
            DiskPartition[] dpList = Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(vmsID).ToArray();

            foreach(DiskPartition dp in dpList)
            {
                // Only partitions with every DataStore bit set and a non-empty name are compared,
                // and the first case-insensitive name match wins.
                if ((dp.Type & DiskType.DataStore) == DiskType.DataStore && !string.IsNullOrEmpty(dp.Name))
                {
                    Logger.DebugLogging("Datastore Name : " + dp.Name);

                    if (dp.Name.Equals(this.datastoreName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        datastoreID = dp.Identifier;
                        break;
                    }
                }
            }

            // An identifier still equal to Guid.Empty means no datastore matched.
            if (datastoreID == System.Guid.Empty)
            {
                throw new System.ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DatastoreName", this.datastoreName));
            }
            Logger.CompleteMessage();

            // The server's reply string becomes the command result.
            return Context.Instance.Proxy.DisconnectDatastore(vmsID, datastoreID, this.enableUnmount);
        }
    }

}
