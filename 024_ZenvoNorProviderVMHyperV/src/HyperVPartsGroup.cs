/*
 * Collects the parts of a host or a VM into one parts group. For a host it adds one CPU per
 * logical processor, then memory, physical NICs and HBAs from local and raw volumes, plus cluster
 * shared volumes when the host is clustered. For a VM it adds CPU, memory, NICs and SCSI
 * controller HBAs. It then places each disk and optical drive under a matching controller and
 * creates a new HBA for any disk that matches none.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVPartsGroup : PartsGroupStructure
    {
        private HyperVPartsGroup(PartsGroup model)
            : base(model)
        { }
        internal static HyperVPartsGroup Convert(HyperVScope scope)
        {
            HyperVPartsGroup group = new HyperVPartsGroup(Converter.ToPartsGroup(scope));
            ulong cpunum = (ulong)scope.CPUNumberOfLogicalProcessors;

            Logger.TraceAll.Log("CPU: {0}, Mem: {1}", cpunum, scope.MemorySize);

            // Adds one CPU part per logical processor, indexed from zero; for example, 8 logical
            // processors give CPU entries 0 to 7, and a count of 0 adds none.
            for (ulong i = 0; i < cpunum; i++)
            {
                group.PartsCollection.Add(HyperVCpu.Convert(scope, i));
            }
            group.PartsCollection.Add(HyperVMemory.Convert(scope));

            // Physical NICs are numbered from 1 in array order, and a null list adds none.
            if (scope.PhysicalNicList != null)
            {
                for (int i = 0; i < scope.PhysicalNicList.Length; i++)
                {
                    group.PartsCollection.Add(HyperVNic.Convert(i+1, scope.PhysicalNicList[i]));
                }
            }
            foreach (HyperVHba hba in HyperVHba.Convert(scope))
            {
                group.PartsCollection.Add(hba);
            }
            // Cluster shared volumes are appended only for a clustered host, after the host's own
            // HBAs.
            if (scope.Cluster != null)
            {
                foreach (var hba in HyperVHba.Convert(scope, scope.Cluster))
                {
                    group.PartsCollection.Add(hba);
                }
            }
            return group;
        }
        internal static HyperVPartsGroup Convert(HyperVVM vm)
        {
            HyperVPartsGroup partsGruop = new HyperVPartsGroup(Converter.ToPartsGroup(vm));

            Logger.TraceAll.Log("CPU: {0}({1}), Mem: {2}",
                vm.ProcessorVirtualQuantity, vm.ProcessorWeight, vm.MemorySize);

            partsGruop.PartsCollection.Add(HyperVCpu.Convert(vm));
            partsGruop.PartsCollection.Add(HyperVMemory.Convert(vm));

            // Emulated and synthetic NICs share one counter. With two emulated adapters and one
            // synthetic adapter, the indexes are 1, 2 and 3.
            int index = 1;
            foreach (var nic in vm.EmulatedNICList)
            {
                partsGruop.PartsCollection.Add(HyperVNic.Convert(index++, nic));
            }
            foreach (var nic in vm.SyntheticNICList)
            {
                partsGruop.PartsCollection.Add(HyperVNic.Convert(index++, nic));
            }
            foreach (var scsiCtrl in vm.ScsiControllerList)
            {

                partsGruop.PartsCollection.Add(HyperVHba.Convert(scsiCtrl));
            }
            // Hard disks come before optical drives, and either list may be null.
            List<VMDisk> disks = new List<VMDisk>();
            if (vm.VMDiskList != null) { disks.AddRange(vm.VMDiskList); }
            if (vm.VMOpticalDriveList != null) { disks.AddRange(vm.VMOpticalDriveList); }
            foreach (var disk in disks)
            {
                bool found = false;
                // The search walks the whole parts collection, including HBAs added for earlier
                // unmatched disks in this same loop, so a later disk can attach to one of them.
                foreach (var hba in partsGruop.PartsCollection)
                {
                    if (hba is HyperVHba)
                    {
                        var h = hba as HyperVHba;
                        // An IDE disk matches the first IDE controller whose bus number equals the
                        // disk's controller id; for example, a disk on controller 1 skips the bus
                        // 0 controller and attaches to bus 1. A SAS disk matches by controller
                        // UUID. Other controller types never match here.
                        if (disk.ControllerType == hba.DiskController.Model.Type &&
                            disk.ControllerType == ControllerType.IDE)
                        {
                            if (disk.ControllerID != h.DiskController.Model.BusNumber)
                            {
                                continue;
                            }
                            found = true;
                            SetDiskVolume(h, disk);
                            break;
                        }
                        else if (disk.ControllerType == hba.DiskController.Model.Type &&
                            disk.ControllerType == ControllerType.SAS &&
                            disk.Uuid == h.DiskController.Model.Uuid)
                        {
                            found = true;
                            SetDiskVolume(h, disk);
                            break;
                        }
                    }
                }
                // An unmatched disk gets its own HBA, whose controller is built from the disk
                // itself.
                if (!found)
                {
                    partsGruop.PartsCollection.Add(HyperVHba.Convert(disk));
                }
            }
            return partsGruop;
        }

        /// <summary>
        /// Adds the disk's volume first and then one volume per parent VHD. This is the same order
        /// HyperVDiskController.Convert(VMDisk) uses for a new controller.
        /// </summary>
        private static void SetDiskVolume(HyperVHba hba, VMDisk disk)
        {
            hba.DiskController.DiskVolumeCollection.Add(HyperVDiskVolume.Convert(disk));
            if (disk.ParentVHDInfo != null)
            {
                foreach (var vinfo in disk.ParentVHDInfo)
                {
                    hba.DiskController.DiskVolumeCollection.Add(HyperVDiskVolume.Convert(vinfo));
                }
            }
        }
    }
}
