/*
 * Builds the API host-detail response for a host designator. It looks up the host's records and
 * reads a profile from the machine and another from the server definition. It also gathers the
 * host custom profile, IP address definitions, installed software and, for virtual machines only,
 * snapshots. FetchData runs next, then the response object is created and filled. The virtual
 * hooks are called in a fixed order (SetMachineProfile, SetNetworkProfiles, SetPath, SetExtra), so
 * each API version can override them with its own response type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using notnull = ZenvoNor.WebConnector.Base.Extensions.Extensions;

namespace ZenvoNor.WebConnector.Logics.Impl.v20110902
{
    internal class HostDetailLogic : LogicBase, ILogic
    {
        internal HostDetailBase CreateHostDetail(string hostDesignator)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var softwareLogic = LogicFactory.Get<ISoftwareLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var snapshotLogic = LogicFactory.Get<ISnapshotLogic>();
            var details = hostLogic.GetHostDetailByHostDesignator(hostDesignator);
            this.Logger.Info("Host = {0}", details);

            var server = details.ServerDefinition;
            var machine = details.Machine;
            var machineProfile = hostLogic.GetMachineProfile(machine);
            var machineConfiguration = hostLogic.GetMachineProfile(server);
            var hostcustomProfile = hostLogic.GetHostProfile(server);
            var adds = hostLogic.GetIPAddressDefinitions(server);
            var hostProfile = profileLogic.CreateHostProfileFromCmdbModel(hostcustomProfile);
            var os = softwareLogic.GetInstalledSoftware(machine);
            // Snapshots are fetched only when the machine's Type has the VirtualMachine flag;
            // every other machine gets a null Snapshots value.
            var snapshots =
                notnull.IsSet(details.Machine.Type, MachineType.VirtualMachine) ?
                snapshotLogic.GetSnapshots(machine) : null;

            // FetchData runs before the response exists so that an override can cache lookups that
            // the later setters read; here it does nothing.
            FetchData(details);
            // The parameterless factory is virtual, and each version returns its own HostDetail
            // type; the setters below cast r to that type.
            var r = CreateHostDetail();
            r.UUID = machine.Uuid.ToString();
            r.Status = hostLogic.GetHostStatus(machine);
            r.ExecuteStatus = machine.ExecuteStatus.ToLowerString();
            r.Pooled = false;
            // The installed-software result is a pair: Key gives the operating system and Value
            // the software list.
            r.OperatingSystem = os.Key;
            r.InstalledSoftware = os.Value;
            r.HostProfile = hostProfile;
            r.Snapshots = snapshots;
            // The server-definition profile is passed as the machineProfile parameter and the
            // machine's profile as machineConfiguration.
            SetMachineProfile(r, machineConfiguration, machineProfile);
            // In this order, the parameter after machine gets the server-definition profile and
            // the next one gets the machine's profile.
            SetNetworkProfiles(r, machine, machineConfiguration, machineProfile, hostcustomProfile, adds);
            SetPath(r, details);
            SetExtra(r, details);
            return r;
        }

        internal virtual HostDetailBase CreateHostDetail()
        {
            return new HostDetail();
        }

        /// <summary>
        /// The path comes from the server definition, not from the machine.
        /// </summary>
        internal virtual void SetPath(HostDetailBase r, HostModels details)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            r.Path = hostLogic.GetHostFullPath(details.ServerDefinition);
        }

        /// <summary>
        /// Only the server-definition profile, which arrives as machineProfile, is used; the
        /// machine's profile lands in dummy and is ignored here. The cast throws unless r was made
        /// by a factory returning this HostDetail type or a subclass.
        /// </summary>
        internal virtual void SetNetworkProfiles(HostDetailBase r, Machine machine, MachineProfile machineProfile, MachineProfile dummy, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            ((HostDetail)r).NetworkProfiles = CreateNetworkProfiles(machineProfile, hostProfile, addressDefinitions);
        }

        internal NetworkProfiles CreateNetworkProfiles(MachineProfile machineProfile, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var networkProfileses = profileLogic.
                CreateNetworkProfilesFromCmdbModel(machineProfile, hostProfile, addressDefinitions);
            return networkProfileses;
        }

        /// <summary>
        /// Only the third argument is used, which CreateHostDetail fills with the profile read from
        /// the machine.
        /// </summary>
        internal virtual void SetMachineProfile(HostDetailBase r, MachineProfile machineProfile, MachineProfile machineConfiguration)
        {
            ((HostDetail) r).MachineProfile = CreateMachineProfile(machineConfiguration);
        }

        internal Models.Common.v20110902.MachineProfile CreateMachineProfile(MachineProfile machineConfiguration)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            return profileLogic.CreateMachineProfileFromCmdbModel(machineConfiguration);
        }

        /// <summary>
        /// Hook that runs after the path is set; it is empty here.
        /// </summary>
        internal virtual void SetExtra(HostDetailBase r, HostModels details)
        {
            // do nothing.
        }

        internal virtual void FetchData(HostModels details)
        {
            // do nothing.
        }
    }
}
