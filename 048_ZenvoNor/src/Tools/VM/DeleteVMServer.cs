using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// [Description]
    /// 1. delete vmserver
    ///   Deletes virtual machine management server
    /// 
    /// [Command format]
    /// taltanor delete vmserver <dataCenterName> <vmServerName1> [<vmServerName2>...]
    ///   <dataCenterName>
    ///   Data center name
    ///   <vmServerName1,vmServerName2...>
    ///   Virtual machine management server name
    /// 
    /// [Outputs]
    /// A standard message string is output.
    /// </summary>
    
    [CommandConstants(MinParamNumber = 2)]
    [Command("delete vmserver", Help = "COMMANDDeleteVMServer", Description = "TargetDeleteVMServer")]
    class DeleteVMServer : CommandBase
    {
        /// <summary>
        /// Gets and checks the command parameters.
        /// </summary>
        /// <param name="args">Parameters.</param>
        /// <returns>True for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            // Options are not accepted; any option fails with the parameter-count message.
            if ((CommandParams.Length < 2) || (OptionParamTable.Count > 0))
            {
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs delete VMServer operation.
        /// </summary>
        /// <returns>Standard message string.</returns>
        protected override string Invoke()
        {
            List<Guid> serverIdList = new List<Guid>();

            #region Get the specified group
            int groupCount = 0;
            // The data center is looked up by path in the virtual view and must be of type
            // Datacenter.
            TreeNodeItem group = Utility.GetTargetTreeNodeItem(ZenvoNor.DataAccess.ViewType.VirtualView, CommandParams[0], out groupCount);
            if (group == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                  "GroupName", CommandParams[0]));
            }
            else if (group.PhysicalGroupType != PhysicalGroupType.Datacenter)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.TypeError,
                                  CommandParams[0], group.PhysicalGroupType));
            }
            #endregion

            // Get the VMServer list.
            List<Machine> existVMServerList = new List<Machine>(Context.Instance.Proxy.EnumerateVMServerByDataCenterId(group.Guid));

            # region Get the VMServer id of an argument.
            // Check the existence of a VMServer from VMServer name.
            Machine targetVMServer;
            // Names are matched ignoring case among the servers of this data center only; the
            // first unknown name aborts the whole command.
            for (int i = 1; i < CommandParams.Length; ++i)
            {
                targetVMServer
                    = existVMServerList.Find(delegate(Machine m)
                    {
                        return (CommandParams[i].Equals(
                                  m.Name, StringComparison.OrdinalIgnoreCase));
                    });
                if (null == targetVMServer)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                      "VMServer", CommandParams[i]));
                }
                else
                {
                    serverIdList.Add(targetVMServer.Identifier);
                }
            }
            // Since MinParamNumber is 2 and every name either resolves or throws, this list is
            // non-empty by this point.
            if (serverIdList.Count == 0)
            {
                throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                                      "VMServer", CommandParams[0]));
            }
            #endregion

            // All servers are deleted in one call, and its result is returned as the output.
            return Context.Instance.Proxy.DeleteVMServers(serverIdList.ToArray());
        }
    }
}
