/*
 * Changes the host-detail response to this version's HostDetail. The machine profile is now built
 * from both profiles together with the VM server's virtual view path. The network profiles, host
 * system and datastore keep the parent's data sources; only the response cast changes. The VM
 * server state still comes from the inherited FetchData, which CreateHostDetail calls before any
 * of these setters run.
 */
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20140410;
using HostDesignator = ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator;
using HostDetail = ZenvoNor.WebConnector.Models.Responses.v20140410.HostDetail;
using HostDetailBase = ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase;
using MachineProfile = ZenvoNor.Model.MachineProfile;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    internal class HostDetailLogic : v20131013.HostDetailLogic
    {
        internal override HostDetailBase CreateHostDetail()
        {
            return new HostDetail();
        }

        internal override void SetNetworkProfiles(HostDetailBase r, Machine machine, MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var detail = (HostDetail) r;
            detail.NetworkProfiles = CreateNetworkProfiles2(machine, machineProfile, machineConfiguration, hostProfile, addressDefinitions);
        }

        /// <summary>
        /// Unlike the parent, both profiles are used. From CreateHostDetail, machineProfile is the
        /// server-definition profile and machineConfiguration is the machine's.
        /// </summary>
        internal override void SetMachineProfile(HostDetailBase r, MachineProfile machineProfile, MachineProfile machineConfiguration)
        {
            var detail = (HostDetail) r;
            detail.MachineProfile = CreateMachineProfile3(machineProfile, machineConfiguration);
        }

        /// <summary>
        /// GetVMServerVirtualViewPath returns null when FetchData stored no VM server designator.
        /// </summary>
        internal Models.Common.v20140410.MachineProfile CreateMachineProfile3(MachineProfile machineProfile, MachineProfile machineConfiguration)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var r = profileLogic.CreateMachineProfileFromCmdbModel3(machineProfile,
                                                                    machineConfiguration,
                                                                    GetVMServerVirtualViewPath());
            return r;
        }

        /// <summary>
        /// Same value as the parent; only the response type cast differs.
        /// </summary>
        internal override void SetHostSystem(HostDetailBase r, HostDesignator hostDesignators)
        {
            var detail = (HostDetail) r;
            detail.HostSystem = hostDesignators;
        }

        /// <summary>
        /// The datastore path still depends on VMServer and its designator, which SetExtra checks
        /// before calling this.
        /// </summary>
        internal override void SetDatastore(HostDetailBase r, Machine machine)
        {
            var detail = (HostDetail) r;
            detail.Datastore = GetDatastoreFullPath(machine);
        }
    }
}
