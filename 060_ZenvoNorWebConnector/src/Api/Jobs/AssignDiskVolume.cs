/*
 * Connects disk volumes of one disk array to one or more hosts as a single job. The request is
 * validated first, then the hosts, the array, the volumes and the OS type are each resolved once.
 * For every host a list of storage profiles is built, one per volume and path, and wrapped into a
 * machine profile. All machine profiles go to the client in one call, and its string result is
 * returned.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using AssignDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.AssignDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class AssignDiskVolume : ExecuteJobOperationBase
    {
        public AssignDiskVolumeRequest Request { get; set; }

        public AssignDiskVolume(AssignDiskVolumeRequest req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            AssignDiskVolumeValidator.Validate(Request);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var hosts = hostLogic.EnumerateHostDetailByHostDesignator(Request.Hosts, MachineType.None, true, false);
            var array = LogicFactory.Get<IStorageLogic>().GetDiskArray(Request.DiskArray, Request.SerialNumber);
            var volumes = DiskVolumeTargets.GetDiskVolumes(Client, array, Request.SerialNumber, Request.Names, Request.Numbers);
            // The request's OSType enum is cast through its integer value into DiskType, so the
            // two enums must share numeric values.
            var osType = (DiskType)(int)Request.OSType.SafeToEnum<AssignDiskVolume_OSType>("OSType");

            var machineProfiles = new System.Collections.Generic.List<MachineProfile>();
            foreach (var host in hosts)
            {
                var profiles = new System.Collections.Generic.List<StorageProfile>();
                // The LUN, when given, is numbered once per volume (shared by every path to it).
                var lun = Request.LUN ?? -1;
                foreach (var volume in volumes)
                {
                    // The HBAs are looked up again for each volume with the same arguments.
                    var hbas = DiskVolumeTargets.GetHbas(Client, host.Machine, Request.HBANumbers);
                    // A volume exported over IP (NFS) goes through the export address, not an HBA.
                    var paths = Request.ExportIPAddress.IsNotBlank() ? new Parts[] { null } : hbas.ToArray();
                    // With an export address the single null entry makes this loop run once, which
                    // gives one profile with a null Address per volume.
                    foreach (var hba in paths)
                    {
                        var profile = new StorageProfile
                        {
                            Name = volume.Name,
                            Number = volume.Number,
                            DiskType = osType,
                            IndexId = lun,
                            TargetGuid = array.Identifier,
                            Address = hba == null ? null : hba.Address,
                            RemoteHostName = Request.ExportIPAddress,
                        };
                        // Clearing first leaves only the keys set below in the profile.
                        profile.ExtendedParameters.Clear();
                        profile.ExtendedParameters["DiskArrayName"] = array.Name;
                        // Force is nullable, so null and false both leave the flag out.
                        if (Request.Force == true)
                        {
                            profile.ExtendedParameters["ForceAssignDiskVolume"] = bool.TrueString;
                        }
                        profiles.Add(profile);
                    }
                    if (lun != -1) lun++;
                }
                // The list is empty when the host has no matching HBA and no export address was
                // given, or when no volume was found. The whole job then fails before anything is
                // sent to the client.
                if (profiles.IsEmpty())
                {
                    throw new HttpInvalidArgumentException(string.Format("No HBA to assign the disk volumes: host={0}", host.MachineName));
                }
                Logger.Info("Assign DiskVolume: host = {0}, volumes = [{1}]", host, volumes.Select(e => e.Name).Join(", "));
                machineProfiles.Add(DiskVolumeTargets.CreateMachineProfile(host, profiles));
            }
            return Client.ConnectDiskVolumeToMachines(machineProfiles.ToArray());
        }
}
}
