/*
 * Disconnects disk volumes of one disk array from one or more hosts as a single job. For each host
 * a storage profile is built per volume and HBA. These are wrapped into a machine profile, which
 * may be marked for detaching. All machine profiles go to the client in one call.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using ZenvoNor.WebConnector.Base.Extensions;
using ReleaseDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.ReleaseDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class ReleaseDiskVolume : ExecuteJobOperationBase
    {
        public ReleaseDiskVolumeRequest Request { get; set; }

        public ReleaseDiskVolume(ReleaseDiskVolumeRequest req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            ReleaseDiskVolumeValidator.Validate(Request);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var hosts = hostLogic.EnumerateHostDetailByHostDesignator(Request.Hosts, MachineType.None, true, false);
            var array = LogicFactory.Get<IStorageLogic>().GetDiskArray(Request.DiskArray, Request.SerialNumber);
            var volumes = DiskVolumeTargets.GetDiskVolumes(Client, array, Request.SerialNumber, Request.Names, Request.Numbers);

            var machineProfiles = new System.Collections.Generic.List<MachineProfile>();
            foreach (var host in hosts)
            {
                var profiles = new System.Collections.Generic.List<StorageProfile>();
                // Unlike assignment, the HBAs are looked up once per host and reused for every
                // volume.
                var hbas = DiskVolumeTargets.GetHbas(Client, host.Machine, Request.HBANumbers);
                foreach (var volume in volumes)
                {
                    // DefaultIfEmpty yields one null when the host has no matching HBA. Each
                    // volume then still gets one profile with a null Address, so a missing HBA
                    // never stops a release. With 2 volumes and 3 HBAs, 6 profiles are built.
                    foreach (var hba in hbas.DefaultIfEmpty())
                    {
                        var profile = new StorageProfile
                        {
                            Name = volume.Name,
                            Number = volume.Number,
                            TargetGuid = array.Identifier,
                            Address = hba == null ? null : hba.Address,
                        };
                        profile.ExtendedParameters.Clear();
                        profile.ExtendedParameters["DiskArrayName"] = array.Name;
                        // Null and false both leave the flag out.
                        if (Request.Force == true)
                        {
                            profile.ExtendedParameters["ForceReleaseDiskVolume"] = bool.TrueString;
                        }
                        profiles.Add(profile);
                    }
                }
                var machineProfile = DiskVolumeTargets.CreateMachineProfile(host, profiles);
                // Detaching the disk from the VM is asked of a vCenter-managed machine only.
                var manager = Client.GetVirtualManagerByVMMachineId(host.MachineId);
                if (Request.Detach == true && manager != null && manager.Identifier != System.Guid.Empty && manager.Type == ManagerType.VirtualCenter)
                {
                    // The flag is set as a key with an empty value on the machine profile's
                    // computer system profile.
                    machineProfile.ComputerSystemProfile.ExtendedParameters["IsDetach"] = string.Empty;
                }
                Logger.Info("Release DiskVolume: host = {0}, volumes = [{1}]", host, volumes.Select(e => e.Name).Join(", "));
                machineProfiles.Add(machineProfile);
            }
            return Client.DisconnectDiskVolumeFromMachines(machineProfiles.ToArray());
        }
}
}
