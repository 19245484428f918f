/*
 * Changes the host-system detail response to this version's HostSystemDetail. The three paths
 * (path, resource view and virtual view) are all copied from the designator that the host logic
 * builds for the host system's records. Network profiles are built by the same profile builder as
 * host details, but always with a null MAC address map. Datastores are filled by
 * EnumerateDatastores2, and port groups come from the network logic's second enumeration for the
 * host system's machine.
 */
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using ZenvoNor.WebConnector.Models.Responses.v20140410;
using HostSystemDetail = ZenvoNor.WebConnector.Models.Responses.v20140410.HostSystemDetail;
using HostSystemDetailBase = ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetailBase;
using MachineProfile = ZenvoNor.Model.MachineProfile;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    internal class HostSystemDetailLogic : v20131013.HostSystemDetailLogic
    {
        internal override HostSystemDetailBase CreateHostSystemDetail()
        {
            return new Models.Responses.v20140410.HostSystemDetail();
        }

        /// <summary>
        /// One designator lookup supplies all three paths, so they always describe the same host.
        /// </summary>
        internal override void SetPath(HostSystemDetailBase r, HostModels vms)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var hosts = hostLogic.GetHostDesignator(vms);
            var detail = (HostSystemDetail) r;
            detail.Path = hosts.Path;
            detail.ResourceViewPath = hosts.ResourceViewPath;
            detail.VirtualViewPath = hosts.VirtualViewPath;
        }

        internal override void SetNetworkProfiles(HostSystemDetailBase r, MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var detail = (HostSystemDetail) r;
            detail.NetworkProfiles = CreateNetworkProfiles2(machineProfile, machineConfiguration, hostProfile, addressDefinitions);
        }

        /// <summary>
        /// The MAC address map is passed as null, unlike the VM host path, which fills it for
        /// virtual machines.
        /// </summary>
        internal Models.Common.v20131013.NetworkProfiles CreateNetworkProfiles2(MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var r = profileLogic.CreateNetworkProfilesFromCmdbModel2(machineProfile, machineConfiguration, hostProfile, addressDefinitions, null);
            return r;
        }

        /// <summary>
        /// The datastores are filled into the Datastores collection rather than a single Datastore
        /// value.
        /// </summary>
        internal override void SetDatastore(HostSystemDetailBase r, HostModels vms)
        {
            var detail = (HostSystemDetail) r;
            detail.Datastores = EnumerateDatastores2(vms);
        }

        internal override void SetPortGroups(HostSystemDetailBase r, HostModels vms)
        {
            var detail = (HostSystemDetail) r;
            detail.PortGroups = EnumeratePortGroups2(vms);
        }

        /// <summary>
        /// Port groups are enumerated for the host system's Machine record, not for the whole
        /// HostModels.
        /// </summary>
        internal Models.Common.v20140410.PortGroupDetails EnumeratePortGroups2(HostModels vms)
        {
            var networkLogic = LogicFactory.Get<INetworkLogic>();
            var portGroups = networkLogic.EnumeratePortGroups2(vms.Machine);
            return portGroups;
        }
    }
}
