/*
 * Changes the configuration of one running, managed machine chosen by group path and host name.
 * ParseParams requires exactly two positional values, takes the second as the host name, and sets
 * one ModifyMachineType flag in modifyType for each option that is present. Invoke then resolves
 * the group node, finds the host's server definition and its machine, rejects options a virtual
 * machine cannot take, and widens an empty or shutdown-only selection into a default set. It then
 * sends the result to ModifyRunningMachine. The flags gathered while parsing are the only state
 * the two phases share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// Machine change-configuration command.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 2,
        MaxParamNumber = 8,
        Options = new string[] { "-storage", "-vlan", "-pflow", "-virtualnetwork", "-lb", "-shutdown" })]
    [CommandAttribute("machine chcfg", Help = "COMMANDMachineChangeConfiguration", Description = "TargetMachineChangeConfiguration")]
    [CommandParameterAttribute(Location = 0, Length = 1, ParamType = "Path", SubInformation = new string[] { "operation" })]
    internal class MachineChangeConfiguration : CommandBase
    {
        /// <summary>
        /// Group name.
        /// </summary>
        private const string GROUPNAME = "GroupName";
        /// <summary>
        /// Host name.
        /// </summary>
        private const string HOSTNAME = "HostName";
        /// <summary>
        /// Storage option.
        /// </summary>
        private const string STORAGEOPTION = "-storage";
        /// <summary>
        /// VLAN option.
        /// </summary>
        private const string VLANOPTION = "-vlan";
        /// <summary>
        /// Physical flow option.
        /// </summary>
        private const string PFLOWOPTION = "-pflow";
        /// <summary>
        /// Virtual network option.
        /// </summary>
        private const string VIRTUALNETOPTION = "-virtualnetwork";
        /// <summary>
        /// Load balancer option.
        /// </summary>
        private const string LBOPTION = "-lb";
        /// <summary>
        /// Shutdown option.
        /// </summary>
        private const string SHUTDOWNOPTION = "-shutdown";
        /// <summary>
        /// Modify information.
        /// </summary>
        private ModifyMachineType modifyType;

        /// <summary>
        /// Target host name.
        /// </summary>
        private string hostName = string.Empty;

        /// <summary>.
        /// Parameter parsing.
        /// </summary>
        /// <param name="args">Arguments.</param>
        /// <returns>Parsing results.</returns>
        protected override bool ParseParams(string[] args)
        {
            // The count is exact. CommandParams[0] is the group path, which is later read back
            // through CommandConversionParams and quoted in error messages, and CommandParams[1]
            // is the host name. Any other count fails before options are read.
            if (this.CommandParams.Length != 2)
            {
                this.ParameterCheckErrorString =
                     string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            this.hostName = this.CommandParams[1];

            // Each option sets its own bit, so options combine; for example -storage with -lb
            // gives Storage | LoadBalancer. Only the presence of an option matters, not its
            // values. With no option, modifyType keeps its default value.
            if (this.OptionParamTable.ContainsKey(STORAGEOPTION))
            {
                this.modifyType |= ModifyMachineType.Storage;
            }
            if (this.OptionParamTable.ContainsKey(VLANOPTION))
            {
                this.modifyType |= ModifyMachineType.Network;
            }
            if (this.OptionParamTable.ContainsKey(PFLOWOPTION))
            {
                this.modifyType |= ModifyMachineType.VirtualTenantNetwork;
            }
            if (this.OptionParamTable.ContainsKey(VIRTUALNETOPTION))
            {
                this.modifyType |= ModifyMachineType.VirtualNetwork;
            }
            if (this.OptionParamTable.ContainsKey(LBOPTION))
            {
                this.modifyType |= ModifyMachineType.LoadBalancer;
            }
            if (this.OptionParamTable.ContainsKey(SHUTDOWNOPTION))
            {
                this.modifyType |= ModifyMachineType.Shutdown;
            }

            return true;
        }

        /// <summary>
        /// Process execution.
        /// </summary>
        /// <returns>CLI status.</returns>
        protected override string Invoke()
        {
            // Order matters here. The machine must be resolved before CheckInvalidOption and
            // ExchangeModifyType, since both branch on whether it is virtual. The option check
            // must also see the flags as parsed, before they are widened.
            Model.Machine machine = this.GetTargetMachine();
            this.CheckInvalidOption(machine);

            // The second ExchangeModifyType call receives the already-widened value, which is no
            // longer None or Shutdown alone, so it returns that value unchanged. For example, a
            // physical machine with no options yields the five default flags on both calls.
            this.modifyType = this.ExchangeModifyType(machine);

            return Context.Instance.Proxy.ModifyRunningMachine(
                new Guid[] { machine.Identifier }, this.ExchangeModifyType(machine), null);
        }

        /// <summary>
        /// Get machine to target a change.
        /// </summary>
        /// <returns>Target host machine information.</returns>
        private Model.Machine GetTargetMachine()
        {
            // Host names are matched only among the chosen group's server definitions. Find
            // returns the first definition that NetworkUtility.CompareString accepts.
            TreeNodeItem groupNode = this.GetGroupNode();

            // Get the host definitions of the group.
            List<ServerDefinition> definitions = new List<ServerDefinition>(Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(groupNode.Guid));
            ServerDefinition definition = definitions.Find(
                (host) =>
                {
                    return NetworkUtility.CompareString(host.HostName, this.hostName);
                });

            // A missing host and a host without a usable machine raise different messages. The
            // first names the host and the group; the second is generic.
            if (definition == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, MachineChangeConfiguration.HOSTNAME, this.hostName, groupNode.Name));
            }

            Model.Machine machine = Context.Instance.Proxy.GetMachineByServerDefinitionId(definition.Identifier);
            // Only a machine whose ManagedStatus is Managed can be changed. A null result and any
            // other status are rejected the same way.
            if (machine == null || machine.ManagedStatus != ManagedStatus.Managed)
            {
                throw new ArgumentException(
                          string.Format(CultureInfo.CurrentCulture, Resource.NotExistMachineInHost));
            }

            return machine;
        }

        private TreeNodeItem GetGroupNode()
        {
            TreeNodeItem groupNode = null;

            // The converted form of the path argument must be present, as a TreeNodeItem with a
            // non-empty Guid. Otherwise the error quotes the raw path from CommandParams[0].
            if (this.CommandConversionParams == null || this.CommandConversionParams.Length < 1)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, MachineChangeConfiguration.GROUPNAME, this.CommandParams[0]));
            }

            groupNode = this.CommandConversionParams[0] as TreeNodeItem;
            if (groupNode == null || groupNode.Guid == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, MachineChangeConfiguration.GROUPNAME, this.CommandParams[0]));
            }
            // A group that resolves but is not of type General is reported as an invalid value,
            // not as not found.
            if (groupNode.GroupType != ServerGroupType.General)
            {
                throw new ArgumentException(
                    string.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                Resource.InvalidValueError,
                MachineChangeConfiguration.GROUPNAME,
                this.CommandParams[0]));
            }


            return groupNode;
        }

        private void CheckInvalidOption(Model.Machine machine)
        {
            // Physical machines accept every option. A virtual machine accepts only -lb. The first
            // disallowed flag, checked in the order storage, vlan, pflow, virtualnetwork,
            // shutdown, is named in the error.
            if (!IsVirtualMachine(machine))
            {
                return;
            }

            if (IsSettingOption(ModifyMachineType.Storage))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "VirtualMachine", STORAGEOPTION));
            }
            if (IsSettingOption(ModifyMachineType.Network))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "VirtualMachine", VLANOPTION));
            }
            if (IsSettingOption(ModifyMachineType.VirtualTenantNetwork))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "VirtualMachine", PFLOWOPTION));
            }
            if (IsSettingOption(ModifyMachineType.VirtualNetwork))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "VirtualMachine", VIRTUALNETOPTION));
            }
            if (IsSettingOption(ModifyMachineType.Shutdown))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "VirtualMachine", SHUTDOWNOPTION));
            }
        }

        private ModifyMachineType ExchangeModifyType(Model.Machine machine)
        {
            // Virtual machines default to LoadBalancer alone. Physical machines get Storage,
            // Network, LoadBalancer, VirtualNetwork and VirtualTenantNetwork when nothing or only
            // -shutdown was given, and the shutdown bit is kept; for example, -shutdown alone
            // yields all five plus Shutdown. Any other combination passes through as parsed.
            if (IsVirtualMachine(machine))
            {
                return (this.modifyType == ModifyMachineType.None) ?
                    ModifyMachineType.LoadBalancer :
                    this.modifyType;
            }
            else
            {
                return (this.modifyType == ModifyMachineType.None ||
                        this.modifyType == ModifyMachineType.Shutdown) ?
                    (ModifyMachineType.Storage | ModifyMachineType.Network |
                     ModifyMachineType.LoadBalancer | ModifyMachineType.VirtualNetwork |
                     ModifyMachineType.VirtualTenantNetwork | this.modifyType) :
                    this.modifyType;
            }
        }

        private bool IsVirtualMachine(Model.Machine machine)
        {
            // Tests the VirtualMachine bit rather than equality, so a Type that combines other
            // bits with it still counts as virtual.
            return (machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine;
        }

        private bool IsSettingOption(ModifyMachineType type)
        {
            // True only when every bit of type is set in modifyType. Callers pass single flags, so
            // this acts as a plain bit test.
            return (this.modifyType & type) == type;
        }
    }
}
