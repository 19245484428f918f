/*
 * Reverts one virtual machine to a named snapshot. ParseParams stores two non-empty parameters,
 * the snapshot name first and the VM path second. Invoke resolves the path in the virtual view,
 * rejects a missing node, an ambiguous path or a node that is not a virtual machine, and returns
 * whatever the proxy's revert call returns as the command result.
 */
using System;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// RevertSnapshotを処理するクラス
    /// </summary>
    [Command("snapshot revert", Help = "COMMANDRevertSnapshot", Description = "TargetRevertSnapshot")]
    [Command("snapshotrevert", Alias = "snapshot revert")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    [Command("revert snapshot", Alias = "snapshot revert")]
    class RevertSnapshot : CommandBase
    {
        private string snapshotName = string.Empty;
        private string path = string.Empty;

        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();
            // Exactly two parameters are needed; the order is snapshot name, then path.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }
            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "SnapshotName");
                return false;
            }
            snapshotName = CommandParams[0];

            if (string.IsNullOrEmpty(CommandParams[1]))
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotOmissible, "Path");
                return false;
            }
            path = CommandParams[1];
            Logger.CompleteMessage();
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            int pathpos = 0;
            // The final false argument and the out count go to the search helper. A count above
            // one is treated below as an ambiguous path.
            TreeNodeItem node = Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, path, out pathpos, false);
            if (node == null)
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "Path", path));
            if (pathpos > 1)
                throw new ArgumentException(Utility.EditErrorMessage(Resource.DuplicateSpecify, "Path", path));

            // MachineType is tested as a bit flag, so a node counts as a VM whenever the
            // VirtualMachine bit is set, even if other bits are set as well.
            if ((node.MachineType & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotVirtualMachine, "Path", path));

            Logger.CompleteMessage();

            // The proxy's string result becomes the command's return value. Logging completes
            // before the call.
            return proxy.RevertToSnapshot(node.Guid, this.snapshotName);
        }
    }
}
