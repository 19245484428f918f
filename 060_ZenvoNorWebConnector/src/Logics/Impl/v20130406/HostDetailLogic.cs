/*
 * Changes the host-detail response to this version's HostDetail. The single path is split into
 * group, resource and virtual view paths, all read from the view-path map that the host logic
 * returns for the host's records. The machine and network profile setters keep the parent's data
 * flow, but they cast to this version's type. FetchData and SetExtra are inherited unchanged, so
 * this version adds no extra lookups.
 */
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using HostDetail = ZenvoNor.WebConnector.Models.Responses.v20130406.HostDetail;
using HostDetailBase = ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using ViewType = ZenvoNor.DataAccess.ViewType;

namespace ZenvoNor.WebConnector.Logics.Impl.v20130406
{
    internal class HostDetailLogic : v20110902.HostDetailLogic
    {
        internal override HostDetailBase CreateHostDetail()
        {
            return new HostDetail();
        }

        /// <summary>
        /// Each path is read from the map by its ViewType key, so a view can be filled on its own,
        /// without the others.
        /// </summary>
        internal override void SetPath(HostDetailBase r, Models.HostModels details)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var paths = hostLogic.GetMachineViewPath(details);
            // The cast is to this version's HostDetailBase, which holds the two extra view paths.
            var detail = (Models.Responses.v20130406.HostDetailBase) r;
            detail.Path = paths.SafeGetValue(ViewType.GroupView);
            detail.ResourceViewPath = paths.SafeGetValue(ViewType.ResourceView);
            detail.VirtualViewPath = paths.SafeGetValue(ViewType.VirtualView);
        }

        /// <summary>
        /// Same input as the parent (the machine's profile), but it casts to this version's
        /// HostDetail.
        /// </summary>
        internal override void SetMachineProfile(HostDetailBase r, MachineProfile machineProfile, MachineProfile machineConfiguration)
        {
            ((HostDetail) r).MachineProfile = CreateMachineProfile(machineConfiguration);
        }

        internal override void SetNetworkProfiles(HostDetailBase r, Machine machine, MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            ((HostDetail) r).NetworkProfiles = CreateNetworkProfiles(machineProfile, hostProfile, addressDefinitions);
        }
    }
}
