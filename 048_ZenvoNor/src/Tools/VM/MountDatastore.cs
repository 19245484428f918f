/*
 * Implements the "mount datastore" command, which takes a datastore name and a VM server path.
 * Invoke resolves the path to a full path and a VM server ID, wraps the datastore name in a
 * StorageProfile, and returns whatever string the proxy's MountDatastore call produces.
 */
using System;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// mount datastoreコマンド
    /// VMサーバにデータストアをマウントする。
    /// </summary>
    [Command("mount datastore", Help = "COMMANDMountDatastore", Description = "TargetMountDatastore")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class MountDatastore : CommandBase
    {
        private string datastoreName;
        private string vmsName;

        /// <summary>
        /// パラメータ解析処理
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>パラメータの内容に不正がない場合は <c>true</c> 、パラメータの内容に不正がある場合は <c>false</c></returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // There is no length check here because CommandConstants declares exactly two
            // parameters: the datastore name first, then the VM server path.
            this.datastoreName = CommandParams[0];
            this.vmsName = CommandParams[1];

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// 処理実行
        /// </summary> 
        protected override string Invoke()
        {
            Logger.StartMessage();

            ViewType type;
            // Forward slashes are turned into backslashes before the lookup, so "a/b" is resolved
            // as "a\b". An empty result means the path could not be resolved.
            string fullPath = Utility.GetFullPath(this.vmsName.Replace("/", "\\"), out type);

            if (string.IsNullOrEmpty(fullPath))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "VmsName", this.vmsName));
            }

            int cnt = 0;
            // cnt receives the number of VM servers matching the path; more than one makes the
            // name ambiguous and is rejected.
            Guid vmServerId = Utility.GetVMServerIdByVmsName(fullPath, out cnt);

            if (cnt > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", this.vmsName));
            }

            // targetオブジェクトの生成
            StorageProfile storageProfile = new StorageProfile();
            storageProfile.Name = datastoreName;

            Logger.CompleteMessage();

            // Only Name is set on the profile. The proxy's return string becomes the command's
            // output.
            return Context.Instance.Proxy.MountDatastore(vmServerId, storageProfile);
        }
    }
}
