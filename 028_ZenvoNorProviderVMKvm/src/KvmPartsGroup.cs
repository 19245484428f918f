/*
 * Builds the parts group of a host or a VM. A host group lists one CPU per socket, one memory
 * part, one NIC per node device whose parent is set and is not computer, and one HBA per storage
 * pool. A VM group lists one CPU, one memory part and NICs numbered from 1, then HBAs for disks
 * and CD drives; devices with a nonzero target number are skipped, and HBAs with the same name are
 * merged by Set.
 */
using System;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// パーツクラスです。
    /// </summary>
    public class KvmPartsGroup : PartsGroupStructure
    {
        private KvmPartsGroup(Model.PartsGroup model)
            : base(model)
        {
        }

        internal static KvmPartsGroup Convert(KvmConnection connection)
        {
            var host = connection.Node;
            var obj = new KvmPartsGroup(Converter.ToPartsGroup(host));
            Logger.TraceAll.Log("CPU: {0}, Mem: {1}", host.CpuNum, host.Memory);
            // Counts CpuSockets, not CpuNum; each socket index i is passed to Converter to build
            // that socket's CPU.
            for (uint i = 0; i < host.CpuSockets; i++)
            {
                obj.PartsCollection.Add(KvmCpu.Convert(connection, i));
            }
            obj.PartsCollection.Add(KvmMemory.Convert(host));

            int order = 1;
            foreach (var nic in connection.GetNodeDeviceList())
            {
                // Skips devices with no parent and those directly under computer; order advances
                // only for kept devices, so three kept devices get 1, 2 and 3.
                if (!string.IsNullOrEmpty(nic.Parent) && !nic.Parent.Equals("computer"))
                {
                    obj.PartsCollection.Add(KvmNic.Convert(order++, nic));
                }
            }

            foreach (var hba in KvmHba.Convert(connection))
            {
                obj.PartsCollection.Add(hba);
            }
            return obj;
        }

        internal static KvmPartsGroup Convert(LibvirtDomain vm)
        {
            var obj = new KvmPartsGroup(Converter.ToPartsGroup(vm));

            // CPU情報の追加
            obj.PartsCollection.Add(KvmCpu.Convert(vm));

            // Memory情報の追加
            obj.PartsCollection.Add(KvmMemory.Convert(vm));

            // NIC情報の追加
            int order = 1;
            foreach (var nic in vm.NicList)
            {
                obj.PartsCollection.Add(KvmNic.Convert(order++, nic));
            }

            // Storage numbering restarts at 1 and runs on across disks and CD drives, so with two
            // disks and one CD the CD gets location 3; skipped devices use no number.
            order = 1;
            // DISK情報の追加
            foreach (var disk in vm.DiskList)
            {
                if (IsAddressSupported(vm, disk))
                {
                    var hba = KvmHba.Convert(order++, disk);
                    obj.Set(hba);
                }
            }

            // CDROM情報の追加
            foreach (var disk in vm.CdList)
            {
                if (IsAddressSupported(vm, disk))
                {
                    var hba = KvmHba.Convert(order++, disk);
                    obj.Set(hba);
                }
            }

            return obj;
        }

        private static bool IsAddressSupported(LibvirtDomain vm, LibvirtVDisk disk)
        {
            // Only TargetNum 0 is accepted; any other value is logged as a warning and the device
            // is left out.
            if (disk.TargetNum == 0)
            {
                return true;
            }
            Logger.Warning.Log("Device address target is not supported. Skip. VM({0}) Disk({1}) isSystem({2}).",
                    vm.Name, disk.Path, disk.IsSystem);
            return false;
        }

        /// <summary>
        /// Merges by part name: if a part with the HBA's name exists, the new HBA's volumes are
        /// appended to that part's controller and the HBA itself is not added; otherwise the HBA is
        /// added as a new part.
        /// </summary>
        private void Set(KvmHba hba)
        {
            var target = PartsCollection.FirstOrDefault((h) => h.Model.Name.Equals(hba.Model.Name));
            if (target == null)
            {
                PartsCollection.Add(hba);
                return;
            }
            foreach (var volume in hba.DiskController.DiskVolumeCollection)
            {
                target.DiskController.DiskVolumeCollection.Add(volume);
            }
        }
    }
}
