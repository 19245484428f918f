/*
 * Sets a home position for a VM or VM host, keyed by the -key value. ParseParams accepts up to
 * three positional parameters and requires -key with exactly one value. Invoke reads the whole
 * group-view tree once, resolves the first path to a group node, and derives the host id and, for
 * a VM node, the VM id. It then optionally resolves a source host from the second parameter and a
 * selected VM server host from the third. Identifiers left at Guid.Empty mark the parts that were
 * not given when the proxy is called.
 */
using System;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.VM
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// SetHomePositionを処理するクラス
    /// </summary>
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 5, Options = new string[] { "-key" })]
    [Command("vmop set-position", Help = "COMMANDSetHomePosition", Description = "TargetSetHomePosition")]
    class SetHomePosition : CommandBase
    {
        #region フィールド

        private string keyword;

        #endregion

        #region CommandBaseのオーバーライド

        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length < 1 || CommandParams.Length > 3)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // A -key without exactly one value is reported as an illegal value. Omitting -key
            // entirely is reported as an invalid value.
            if (OptionParamTable.ContainsKey("-key"))
            {
                if (OptionParamTable["-key"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        Resource.IllegalValueError, "Parameter", "-key");
                    return false;
                }
                keyword = OptionParamTable["-key"][0];
            }
            else
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, 
                    Resource.InvalidValueError, "Parameter", "-key");
                return false;
            }
            return true;
        }

        protected override string Invoke()
        {
            // Slashes are turned into backslashes before the path is matched against the tree
            // nodes.
            string vmPath = CommandParams[0].Replace('/', '\\');
            Guid groupId;
            Guid vmHostId;
            Guid vmId = Guid.Empty;
            Guid sourceHostId = Guid.Empty;
            Guid selectHostId = Guid.Empty;
            
            // The full node list is fetched once and passed to every helper below, so all lookups
            // in this call see the same snapshot of the tree.
            TreeNodeItem[] nodeItems = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
            TreeNodeItem node = VmOperationUtility.SelectGroupNode(nodeItems, vmPath);
            groupId = node.Guid;
            // For a VM node, the host is its parent and the VM itself is the node. For any other
            // node, the node is treated as the host and vmId stays Guid.Empty.
            if (node.GroupType == ServerGroupType.VM)
            {
                vmHostId = node.ParentId;
                vmId = groupId;
            }
            else
            {
                vmHostId = groupId;
            }

            if (CommandParams.Length > 1)
            {

                // The source-host lookup receives the derived host and VM ids along with the given
                // name.
                sourceHostId = VmOperationUtility.GetSourceHostId(nodeItems, CommandParams[1], vmHostId, vmId);
            }
            if (CommandParams.Length > 2)
            {
                string selectedHostPath = this.CommandParams[2];
                ServerDefinition host = VmOperationUtility.GetHost(VmOperationUtility.ParsePath(selectedHostPath), nodeItems);
                if (host == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,Resource.NotFound,
                        "HostName", selectedHostPath));
                }
                // The selected host must be a VMServer-type host. The check uses the same node
                // list, and only a host that passes has its identifier stored.
                VmOperationUtility.ValidateHostType(host, ServerGroupType.VMServer, nodeItems);
                selectHostId = host.Identifier;
            }

            // Positions that were not given reach the proxy as Guid.Empty, for example both host
            // ids when only the VM path is supplied.
            Context.Instance.Proxy.SetHomePosition( groupId, sourceHostId, selectHostId, keyword);

            return null;
        }


        #endregion
    }
}
