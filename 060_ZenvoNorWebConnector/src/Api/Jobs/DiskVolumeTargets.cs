using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// The disk array and disk volumes that the disk volume jobs name (by array name and serial
    /// number, volumes by name or number).
    /// </summary>
    internal static class DiskVolumeTargets
    {
        internal static List<DiskVolume> GetDiskVolumes(global::UniversalConnectorServerClient client, DiskArray array, string serialNumber, StringCollection names, IEnumerable<int> numbers)
        {
            var volumes = client.EnumerateDiskVolumeByDiskArrayIdAndManaged(array.Identifier, ManagedStatus.Managed) ?? new DiskVolumeCollection();
            var r = new List<DiskVolume>();
            foreach (var name in names.AsSafeEnumerable())
            {
                var v = volumes.FirstOrDefault(e => e.Name == name);
                if (v == null)
                {
                    throw new HttpDiskVolumeNotFoundException(array.Name, serialNumber, name, null);
                }
                r.Add(v);
            }
            foreach (var number in numbers.AsSafeEnumerable())
            {
                var v = volumes.FirstOrDefault(e => e.Number == number);
                if (v == null)
                {
                    throw new HttpDiskVolumeNotFoundException(array.Name, serialNumber, null, number);
                }
                r.Add(v);
            }
            return r.Distinct().ToList();
        }

        /// <summary>
        /// The machine profile that names the machine (and its host) for connecting or
        /// disconnecting the storage profiles.
        /// </summary>
        internal static MachineProfile CreateMachineProfile(Models.HostModels host, IEnumerable<StorageProfile> storageProfiles)
        {
            var r = new MachineProfile();
            r.ComputerSystemProfile = new ComputerSystemProfile();
            r.ComputerSystemProfile.Name = host.IsHostAssigned ? host.HostName : null;
            r.ComputerSystemProfile.ExtendedParameters["TargetID"] = host.MachineId.ToString();
            r.ComputerSystemProfile.ExtendedParameters["MachineName"] = host.MachineName;
            foreach (var p in storageProfiles)
            {
                r.StorageProfiles.Add(p);
            }
            return r;
        }

        /// <summary>
        /// The machine's HBAs of the given numbers (1 based, in part order); every HBA without numbers.
        /// </summary>
        internal static List<Parts> GetHbas(global::UniversalConnectorServerClient client, Machine machine, IEnumerable<int> hbaNumbers)
        {
            var hbas = (client.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Hba) ?? new PartsCollection()).ToList();
            if (hbaNumbers.IsEmpty())
            {
                return hbas;
            }
            return hbaNumbers.Where(n => 0 < n && n <= hbas.Count).Select(n => hbas[n - 1]).ToList();
        }
    }
}
