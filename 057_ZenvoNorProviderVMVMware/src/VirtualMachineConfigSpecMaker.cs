/*
 * Builds a reconfiguration spec that adds copies of a master VM's disks to another VM. For each
 * disk, it finds the controller that holds the disk in the master map, matches a controller of the
 * same class and bus number on the target VM, and points the disk at that controller's key. Raw
 * disk mapping disks are turned into flat persistent disks that keep the same file name. The disks
 * passed in are changed in place and reused as the devices in the spec.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class VirtualMachineConfigSpecMaker
    {
        internal VirtualMachineConfigSpec Output(
            VirtualMachine vm,
            Dictionary<VirtualController, List<VirtualDevice>> masterMap,
            List<VirtualDisk> disks)
        {
            VirtualMachineConfigSpec vmConfigSpec = MakeConfigSpec(vm, masterMap, disks);
            return vmConfigSpec;
        }

        private VirtualMachineConfigSpec MakeConfigSpec(
            VirtualMachine vm,
            Dictionary<VirtualController, List<VirtualDevice>> masterMap,
            List<VirtualDisk> disks)
        {
            VirtualMachineConfigSpec vmConfigSpec = new VirtualMachineConfigSpec();

            Dictionary<VirtualDisk, VirtualController> diskCtrlMap = GetVirtualControllerMap(vm, masterMap, disks);

            List<VirtualDeviceConfigSpec> deviceChange = new List<VirtualDeviceConfigSpec>();
            foreach (VirtualDisk disk in disks)
            {
                // Clears shares and storage I/O allocation so that the added device carries none
                // of the source disk's settings for them.
                disk.shares = null;
                disk.storageIOAllocation = null;

                ConvertToVmdkFromRdm(disk);

                VirtualDeviceConfigSpec deviceSpec = new VirtualDeviceConfigSpec();
                {
                    deviceSpec.device = disk;
                    deviceSpec.device.controllerKey = diskCtrlMap[disk].key;
                    // fileOperation is left unsent, so the device is attached to its existing
                    // backing file rather than a file being created or replaced.
                    deviceSpec.fileOperationSpecified = false;
                    deviceSpec.operation = VirtualDeviceConfigSpecOperation.add;
                    deviceSpec.operationSpecified = true;
                }
                deviceChange.Add(deviceSpec);
            }
            vmConfigSpec.deviceChange = deviceChange.ToArray();

            return vmConfigSpec;
        }

        private Dictionary<VirtualDisk, VirtualController> GetVirtualControllerMap(
            VirtualMachine vm,
            Dictionary<VirtualController, List<VirtualDevice>> masterMap,
            List<VirtualDisk> disks)
        {
            var controllerMap = new Dictionary<VirtualDisk, VirtualController>();

            // Throws OperationException if a disk's device key is in no master controller's device
            // list, or if the target VM has no controller of the same class on the same bus.
            // Adding the same disk object twice makes Add throw.
            foreach (VirtualDisk disk in disks)
            {
                Predicate<VirtualDevice> p = null;

                VirtualController masterCtrl = null;
                foreach (var pair in masterMap)
                {
                    List<VirtualDevice> list = pair.Value;

                    if (p == null)
                    {
                        p = vDevice => vDevice.key == disk.key;
                    }

                    if (list.Exists(p))
                    {
                        masterCtrl = pair.Key;
                        break;
                    }
                }
                if (masterCtrl == null)
                {
                    throw new OperationException("Not Found Controller of Master VM.");
                }

                // Both conditions must match, so a master controller on bus 1 maps only to a
                // target controller of the same runtime class that is also on bus 1. The first
                // such match is used.
                VirtualController[] ctrls = vm.GetVirtualDevicesWithoutSnapshot<VirtualController>();
                VirtualController ctrl = Array.Find(ctrls, vCtrl =>
                {
                    if (vCtrl.GetType() != masterCtrl.GetType())
                    {
                        return false;
                    }
                    if (vCtrl.busNumber != masterCtrl.busNumber)
                    {
                        return false;
                    }
                    return true;
                });
                if (ctrl == null)
                {
                    throw new OperationException("Not Found Controller of Created VM.");
                }

                controllerMap.Add(disk, ctrl);
            }
            return controllerMap;
        }

        private void ConvertToVmdkFromRdm(VirtualDisk vDisk)
        {
            // Only raw disk mapping backings are replaced; other backings are left untouched.
            if (!(vDisk.backing is VirtualDiskRawDiskMappingVer1BackingInfo))
            {
                return;
            }

            VirtualDiskRawDiskMappingVer1BackingInfo rdmBackingInfo =
                vDisk.backing as VirtualDiskRawDiskMappingVer1BackingInfo;

            VirtualDiskFlatVer2BackingInfo flatBackingInfo = new VirtualDiskFlatVer2BackingInfo();
            {
                flatBackingInfo.diskMode = VMwareEnum.ToString(VirtualDiskModeType.persistent);
                flatBackingInfo.fileName = rdmBackingInfo.fileName;
            }
            vDisk.backing = flatBackingInfo;

            VMwareLogger.Trace1.Log("File name : " + flatBackingInfo.fileName);
        }
    }
}
