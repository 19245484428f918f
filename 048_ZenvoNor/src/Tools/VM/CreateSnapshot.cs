/*
 * Creates a snapshot, named by the first parameter, on one or more virtual machines found by the
 * path in the second parameter. ParseParams only checks that both parameters are present and that
 * -vm, if given, has values. Invoke resolves the path in VirtualView. A VM server expands to all
 * of its VMs, or only to those named by -vm, while a virtual machine is used on its own. All ids
 * then go to the proxy in a single CreateSnapshot call.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// スナップショットを作成するクラスです。
    /// </summary>
    [Command("create snapshot",
             Alias = "snapshot create")]
    [Command("snapshotcreate",
             Alias = "snapshot create")]
    [Command("snapshot create",
             Help = "COMMANDCreateSnapshot",
             Description = "TargetCreateSnapshot")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-vm" })]
    class CreateSnapshot : CommandBase
    {
        // isSpecifiedVM is set when -vm has at least one value, and it limits Invoke to the named
        // VMs.
        private bool isSpecifiedVM = false;

        /// <summary>
        /// パラメータをチェックする
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <returns>チェック結果</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // スナップショット名を指定しているか
            if (CommandParams.Length <= 0 || string.IsNullOrEmpty(CommandParams[0]))
            {
                this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "SnapshotName");
                return false;
            }
            // スナップショットを作成する対象のパスを指定しているか
            if (CommandParams.Length <= 1 || string.IsNullOrEmpty(CommandParams[1]))
            {
                this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "Path");
                return false;
            }

            // VMを指定する場合のチェック
            if (OptionParamTable.ContainsKey("-vm"))
            {
                // A bare -vm with no names is rejected.
                if (OptionParamTable["-vm"].Length <= 0)
                {
                    this.ParameterCheckErrorString = Utility.EditErrorMessage(Resource.OptionError, "-vm");
                    return false;
                }
                isSpecifiedVM = true;
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// スナップショットを作成する
        /// </summary>
        protected override string Invoke()
        {
            Logger.StartMessage();

            var proxy = Context.Instance.Proxy;

            // スナップショットを作成するVMのIDを格納するリスト
            List<Guid> vmList = new List<Guid>();

            // グループであるか、仮想サーバであるかを判定する。
            int searchIndex = 0;
            // A null result means the path is missing, and a count above one means it is
            // ambiguous; both end the command with an exception.
            TreeNodeItem targetTreeItem = Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, CommandParams[1], out searchIndex, false);
            // 指定したノードがなかった場合
            if (targetTreeItem == null)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "Path", CommandParams[1]));
            }
            // 複数ノードがヒットした場合
            if (searchIndex > 1)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.DuplicateSpecify, "Path", CommandParams[1]));
            }

            // VMサーバの場合
            if ((targetTreeItem.MachineType & MachineType.VMServer) == MachineType.VMServer)
            {
                // 仮想サーバリストを取得する
                var inMachines = proxy.EnumerateMachineByVMServerMachineId(targetTreeItem.Guid);

                // VMを特定指定している場合、取得したリストからIDを再度取得する
                if (isSpecifiedVM)
                {
                    // Names not found on this server are collected and reported together instead
                    // of failing at the first one.
                    List<string> notListVM = new List<string>();
                    foreach (var getVM in OptionParamTable["-vm"])
                    {
                        // Blank -vm entries are skipped rather than reported as missing.
                        if (!string.IsNullOrEmpty(getVM))
                        {
                            bool isGetVM = false;
                            foreach (var inMachine in inMachines)
                            {
                                // Names are compared case-insensitively, and the first matching
                                // machine ends the inner loop.
                                if (getVM.Equals(inMachine.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // A VM named twice, for example web1 and WEB1, is added only
                                    // once.
                                    if (!vmList.Contains(inMachine.Identifier))
                                    {
                                        Logger.DebugLogging(Utility.EditErrorMessage("Target VM : {0} , {1}", inMachine.Name, inMachine.Identifier.ToString()));
                                        vmList.Add(inMachine.Identifier);
                                    }
                                    isGetVM = true;
                                    break;
                                }
                            }
                            if (!isGetVM)
                            {
                                notListVM.Add(getVM);
                            }
                        }
                    }

                    if (notListVM.Count > 0)
                    {
                        // All missing names are listed comma-separated in a single message.
                        throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "-vm", string.Join(", ", notListVM.ToArray())));
                    }
                }
                else
                {
                    // 取得した仮想サーバリストのIDを格納する
                    foreach (var inMachine in inMachines)
                    {
                        Logger.DebugLogging(Utility.EditErrorMessage("Target VM : {0} , {1}", inMachine.Name, inMachine.Identifier.ToString()));
                        // Without -vm, every VM the server reports is included.
                        vmList.Add(inMachine.Identifier);
                    }
                }

                // A server with no VMs, or none selected, ends here with an error.
                if (vmList.Count <= 0)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, ""));
                }
            }
            // 仮想サーバの場合
            else if ((targetTreeItem.MachineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                // VMServer is tested first, so an item that has both flags is handled as a server.
                vmList.Add(targetTreeItem.Guid);
            }
            // VMサーバでも仮想サーバでもない場合
            else
            {
                // メッセージを出力し、終了する
                throw new ArgumentException(string.Format(Resource.NotVMSorVM, "Path", CommandParams[1]));
            }

            Snapshot snapshot = new Snapshot();
            snapshot.Name = CommandParams[0];

            // The whole list goes to the proxy in one call, and its returned string becomes the
            // command's output.
            string createrec = proxy.CreateSnapshot(vmList.ToArray(), snapshot);


            Logger.CompleteMessage();

            return createrec;
        }
    }
}
