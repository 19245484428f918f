/*
 * Deletes the logical machine profile of one host, given exactly two parameters. The group path
 * has its forward slashes turned into backslashes, and Utility.SearchHost resolves it with the
 * host name to the server definition whose identifier goes to the proxy.
 */
using System;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Host
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    [CommandAttribute("lm delete-profile",
        Alias = "logicalmachine delete-profile")]
    [CommandAttribute("logicalmachine delete-profile",
        Help = "COMMANDDeleteLogicalMachineProfile", Description = "TargetDeleteLogicalMachineProfile")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class DeleteLogicalMachineProfile : CommandBase
    {
        protected override string Invoke()
        {
            ServerDefinition serverDef = Utility.SearchHost(CommandParams[0].Replace(@"/", @"\"), CommandParams[1]);

            Context.Instance.Proxy.DeleteLogicalMachineProfile(serverDef.Identifier);

            return null;
        }
    }
}
