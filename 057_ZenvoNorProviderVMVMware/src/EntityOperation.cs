/*
 * Reads device settings from a machine profile's custom properties and merges them into a VMware
 * VirtualMachineConfigSpec that is passed by reference. The settings cover hardware version,
 * firmware, cores per socket, NIC and SCSI controller types, SCSI bus sharing and disk zeroing.
 * Each accepted property is recorded once in DetectedCPList, and FinalizeCPList later stamps the
 * list with the target machine id. The class also finds inventory objects (VMs, hosts, templates,
 * clusters, switches, datastores) by trying identifiers in a fixed order and throwing
 * OperationException when all fail. It waits for host tasks, guest power states and Sysprep,
 * refreshes the CMDB while holding the shared VMwareMutex locks, pushes traffic shaping to
 * distributed switch ports, and deploys and runs guest scripts. Many checks are switched by
 * registry DWORDs read through RegistryUtility.TryGetDword with a default for when the value is
 * absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using ZenvoNor.Model;
using VimApi;
using ManagedEntityStatus = VimApi.ManagedEntityStatus;
using NetworkProfile = ZenvoNor.Model.NetworkProfile;
using StorageProfile = ZenvoNor.Model.StorageProfile;
using System.IO;
using ElementType = ZenvoNor.ElementType;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMwareの操作のベースを提供します。
    /// </summary>
    public abstract class EntityOperation : VMwareOperation
    {
        /// <summary>
        /// FindHostSystem(conn, Machine) treats a machine Uuid equal to this all-F value like
        /// Guid.Empty: it skips the UUID lookup and goes straight to the name-based lookups.
        /// </summary>
        protected readonly Guid INVALID_HOST_UUID = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

        /// <summary>
        /// Set by CreateBuilderModelByMachineProfile whenever the profile has storage profiles, and
        /// read by MountVmwareTools, which does nothing while this is null; it keeps the last model
        /// built on this instance.
        /// </summary>
        internal StorageDeviceConfigBuilderModel SystemStorageProfleModel;
        /// <summary>
        /// Set by CreateBuilderModelByMachineProfile whenever the profile has network profiles; it
        /// keeps the last network model built on this instance until the next such call replaces
        /// it.
        /// </summary>
        internal NetworkDeviceConfigBuilderModel NetworkProfileModel;
        protected const string DEFAULT_USER = "root";
        protected string DEFAULT_PASSWD = "";
        protected const string PASSWORD_ENV_KEY = "VMSRootPassword";

        /// <summary>
        /// Temporary device keys handed to replacement SCSI controllers in SetCustomVscsiDevice:
        /// the first is int.MinValue, the next int.MinValue + 1, and so on per instance, so they
        /// stay negative and apart from the keys of devices already on the VM.
        /// </summary>
        private int newDeviceKey = int.MinValue;

        /// <summary>
        /// Registry DWORD read with a default of 1: while it reads 1, firmware, core and device
        /// changes are refused on a VM that is not powered off, and for NIC and SCSI type changes
        /// unless the device is hot-pluggable; any other value turns those power checks off.
        /// </summary>
        private const string POWERSTATUS_REG = "EnableCheckPowerStatus";

        #region USER DEFINED KEYS

        /// <summary>
        /// Custom property holding the hardware version as a whole number, turned into a "vmx-NN"
        /// string by GetCustomHwVersion.
        /// </summary>
        private const string HW_VERSION_KEY = "vm.hw.version";
        /// <summary>
        /// Custom property naming the firmware type, converted through
        /// VMwareEnum.ConvertToGuestOsDescriptorFirmwareType.
        /// </summary>
        private const string HW_FIRMWARE_KEY = "vm.hw.firmware";

        /// <summary>
        /// Custom property holding cores per socket as a positive whole number.
        /// </summary>
        private const string VCPU_CORES_PER_SOCKET_KEY = "vm.vcpu.cores-per-socket";

        /// <summary>
        /// Default NIC type for every NIC; a property named with "#" and the 1-based NIC number
        /// takes precedence for that NIC.
        /// </summary>
        private const string VNIC_DEVICE_KEY = "vm.vnic.device";

        /// <summary>
        /// Default SCSI controller type for every bus; a property named with "#" and the 0-based
        /// bus number takes precedence for that bus.
        /// </summary>
        private const string VSCSI_DEVICE_KEY = "vm.vscsi.device";
        /// <summary>
        /// Default SCSI bus sharing mode, with the same "#" plus bus number override as the
        /// controller type.
        /// </summary>
        private const string VSCSI_DEVICE_SHARE_KEY = "vm.vscsi.device:share";

        /// <summary>
        /// Disk zeroing choice: "eager" or "lazy", compared without case.
        /// </summary>
        private const string VDISK_DEVICE_ZEROED_KEY = "vm.vdisk.device:zeroed";
        #endregion

        #region PROCESS CUSTOM PROPERTIES

        /// <summary>
        /// Null until the first accepted custom property; then holds Text properties aimed at a
        /// Machine, at most one per name compared without case, with the first value recorded kept.
        /// </summary>
        public List<CustomProperty> DetectedCPList = null;

        /// <summary>
        /// Appends a Text custom property for a Machine target, but skips an empty name or value
        /// and any name already in the list without regard to case. A property read twice in one
        /// run, such as the hardware version read by both InheritOneTimeCustomProperty and
        /// SetCustomHwVersion, is therefore recorded only once.
        /// </summary>
        private void AddToCPList(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) return;
            if (string.IsNullOrEmpty(value)) return;

            if (DetectedCPList == null)
            {
                DetectedCPList = new List<CustomProperty>();
            }

            if (DetectedCPList.Count > 0)
            {
                foreach (var cp in DetectedCPList)
                {
                    // A case-insensitive match counts as a duplicate, so "VM.HW.VERSION" is not
                    // added after "vm.hw.version".
                    if (string.Compare(name, cp.Name, true) == 0)
                    {
                        return;
                    }
                }
            }

            Logger.Out.Trace5("ADD({0} = {1})", name, value);

            var customProperty = new CustomProperty()
            {
                TargetType = ElementType.Machine,
                Name = name,
                Value = value,
                Type = CustomPropertyType.Text,
            };

            DetectedCPList.Add(customProperty);
        }

        /// <summary>
        /// Sets TargetId on every recorded property; with no list, an empty list or Guid.Empty it
        /// leaves them untouched. Entries added after this call are not stamped, so it belongs
        /// after all the Get and Set calls of an operation.
        /// </summary>
        internal void FinalizeCPList(Guid targetId)
        {
            if (DetectedCPList == null || DetectedCPList.Count == 0) return;
            if (targetId == Guid.Empty) return;

            foreach (var customProperty in DetectedCPList)
            {
                customProperty.TargetId = targetId;
            }
        }

        /// <summary>
        /// Returns null when the property is missing or empty. Otherwise the value must parse as an
        /// int or an OperationException is thrown. The number is formatted with at least two
        /// digits, so "8" gives "vmx-08" and "13" gives "vmx-13".
        /// </summary>
        private string GetCustomHwVersion(MachineProfile profile)
        {
            string version = null;

            var customProperty = profile.FindCustomProperty(HW_VERSION_KEY);
            if (customProperty != null && !string.IsNullOrEmpty(customProperty.Value))
            {
                Logger.Out.Trace5("GET({0} = {1})", customProperty.Name, customProperty.Value);

                int versionInt;
                if (!int.TryParse(customProperty.Value, out versionInt))
                {
                    string message = string.Format(Resource.VersionNotInteger);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }
                version = "vmx-" + versionInt.ToString("D02");
                // Recorded only after the parse succeeded, so a rejected value never reaches
                // DetectedCPList.
                AddToCPList(customProperty.Name, customProperty.Value);
            }
            return version;
        }

        /// <summary>
        /// Unlike the version, an unrecognised firmware name is ignored rather than rejected: the
        /// method returns null and records nothing. On success the string returned is VMwareEnum's
        /// spelling of the type, not the raw property text.
        /// </summary>
        private string GetCustomHwFirmware(MachineProfile profile)
        {
            string firmware = null;

            var customProperty = profile.FindCustomProperty(HW_FIRMWARE_KEY);
            if (customProperty != null && !string.IsNullOrEmpty(customProperty.Value))
            {
                Logger.Out.Trace5("GET({0} = {1})", customProperty.Name, customProperty.Value);

                var type = VMwareEnum.ConvertToGuestOsDescriptorFirmwareType(customProperty.Value);
                if (type != GuestOsDescriptorFirmwareType.Unknown)
                {
                    firmware = VMwareEnum.ToString(type);
                    AddToCPList(customProperty.Name, customProperty.Value);
                }
            }
            return firmware;
        }

        /// <summary>
        /// Starts from the VM's current cores per socket, so a missing or empty property returns
        /// the present value and SetCustomVcpuCoresPerSocket sees no change. A value that is not an
        /// int, or is zero or negative, throws OperationException; zero or less reports 1 as the
        /// smallest allowed count.
        /// </summary>
        private int GetCustomVcpuCoresPerSocket(MachineProfile profile, VirtualMachine vm)
        {
            int coresPerSocket = vm.NumCoresPerSocket;

            var customProperty = profile.FindCustomProperty(VCPU_CORES_PER_SOCKET_KEY);
            if (customProperty != null && !string.IsNullOrEmpty(customProperty.Value))
            {
                Logger.Out.Trace5("GET({0} = {1})", customProperty.Name, customProperty.Value);

                // TryParse overwrites the default even on failure, but that path throws, so the
                // default never leaks out as a parsed value.
                if (!int.TryParse(customProperty.Value, out coresPerSocket))
                {
                    string message = string.Format(Resource.CoresCountNotInteger);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }
                if (coresPerSocket <= 0)
                {
                    string message = string.Format(Resource.CoresCountTooLittle, 1);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }
                AddToCPList(customProperty.Name, customProperty.Value);
            }
            return coresPerSocket;
        }

        /// <summary>
        /// NIC numbers start at 1. The per-number property is tried first and the generic one only
        /// when it is absent; for example "vm.vnic.device" = "Vmxnet3" with "vm.vnic.device#2" =
        /// "E1000" gives E1000 for NIC 2 and Vmxnet3 for the rest. Values match nicTypeDict keys
        /// without case, and each call creates a new card object, or returns null for an unknown
        /// name.
        /// </summary>
        private VirtualEthernetCard GetCustomVnicDevice(MachineProfile profile, int nicNum)
        {
            var customProperty = profile.FindCustomProperty("vm.vnic.device#" + nicNum.ToString());
            if (customProperty == null)
            {
                customProperty = profile.FindCustomProperty(VNIC_DEVICE_KEY);
                if (customProperty == null)
                {
                    return null;
                }
            }

            // A per-number property that exists but is empty returns null here without falling
            // back to the generic key, so it turns off customization for that one NIC.
            if (string.IsNullOrEmpty(customProperty.Value))
            {
                return null;
            }
            Logger.Out.Trace5("GET({0} = {1}) -> nic#{2}", customProperty.Name, customProperty.Value, nicNum);

            foreach (var nictype in nicTypeDict)
            {
                if (string.Compare(nictype.Key, customProperty.Value, true) == 0)
                {
                    // The dictionary value is the VMware device type name, resolved to a type by
                    // SdkUtils.GetDeviceType and instantiated fresh.
                    var nic = VirtualEthernetCardObject.CreateInstance(SdkUtils.GetDeviceType<VirtualEthernetCard>(nictype.Value));
                    if (nic != null)
                    {
                        AddToCPList(customProperty.Name, customProperty.Value);
                        return nic;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Bus numbers start at 0. It follows the same lookup order as GetCustomVnicDevice: per-bus
        /// key first, generic key only when the per-bus key is absent, and an empty value stops the
        /// search. Values match scsiTypeDict keys without case. The created object is cast to
        /// VirtualSCSIController, so a match that does not produce one yields null.
        /// </summary>
        private VirtualSCSIController GetCustomVscsiDevice(MachineProfile profile, int busNum)
        {
            var customProperty = profile.FindCustomProperty("vm.vscsi.device#" + busNum.ToString());
            if (customProperty == null)
            {
                customProperty = profile.FindCustomProperty(VSCSI_DEVICE_KEY);
                if (customProperty == null)
                {
                    return null;
                }
            }

            if (string.IsNullOrEmpty(customProperty.Value))
            {
                return null;
            }
            Logger.Out.Trace5("GET({0} = {1}) -> scsi#{2}", customProperty.Name, customProperty.Value, busNum);

            foreach (var scsitype in scsiTypeDict)
            {
                if (string.Compare(scsitype.Key, customProperty.Value, true) == 0)
                {
                    var scsi = VirtualControllerObject.CreateInstance(SdkUtils.GetDeviceType<VirtualController>(scsitype.Value)) as VirtualSCSIController;
                    if (scsi != null)
                    {
                        AddToCPList(customProperty.Name, customProperty.Value);
                        return scsi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the matching shareTypeArray entry with "Sharing" appended; for example
        /// "Physical" becomes "physicalSharing". Because the array's spelling is returned rather
        /// than the user's, SetCustomVscsiDevice can pass it straight to Enum.Parse. Unknown or
        /// empty values give null, which leaves the bus's current sharing in place.
        /// </summary>
        private string GetCustomVscsiDeviceShare(MachineProfile profile, int busNum)
        {
            var customProperty = profile.FindCustomProperty("vm.vscsi.device:share#" + busNum.ToString());
            if (customProperty == null)
            {
                customProperty = profile.FindCustomProperty(VSCSI_DEVICE_SHARE_KEY);
                if (customProperty == null)
                {
                    return null;
                }
            }

            if (string.IsNullOrEmpty(customProperty.Value))
            {
                return null;
            }
            Logger.Out.Trace5("GET({0} = {1}) -> scsi#{2}", customProperty.Name, customProperty.Value, busNum);

            foreach (var sharetype in shareTypeArray)
            {
                if (string.Compare(sharetype, customProperty.Value, true) == 0)
                {
                    AddToCPList(customProperty.Name, customProperty.Value);
                    return sharetype + "Sharing";
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only for "eager" without regard to case. "lazy" is recorded in
        /// DetectedCPList but returns false, and any other value is neither recorded nor reported.
        /// A null profile returns false.
        /// </summary>
        internal bool GetCustomVdiskDeviceZeroed(MachineProfile profile)
        {
            if (profile.IsNull()) return false;

            var customProperty = profile.FindCustomProperty(VDISK_DEVICE_ZEROED_KEY);
            if (customProperty != null && !string.IsNullOrEmpty(customProperty.Value))
            {
                Logger.Out.Trace5("GET({0} = {1})", customProperty.Name, customProperty.Value);

                if (string.Compare(customProperty.Value, diskTypeEager, true) == 0)
                {
                    AddToCPList(customProperty.Name, customProperty.Value);
                    return true;
                }
                else if (string.Compare(customProperty.Value, diskTypeLazy, true) == 0)
                {
                    AddToCPList(customProperty.Name, customProperty.Value);
                }
            }

            return false;
        }

        /// <summary>
        /// Calls the two readers only for their side effect of recording the properties in
        /// DetectedCPList; their results are dropped. A version value that is not a number still
        /// throws here.
        /// </summary>
        internal void InheritOneTimeCustomProperty(MachineProfile profile)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            GetCustomHwVersion(profile);
            GetCustomVdiskDeviceZeroed(profile);
        }
        #endregion

        /// <summary>
        /// ハードウェアのバージョンを設定します。
        /// </summary>
        /// <param name="spec">設定先の Virtual Machine Config Specを指定します。</param>
        /// <param name="profile">指定したSpecの変更情報を保持するMachineProfileを指定します。</param>
        internal void SetCustomHwVersion(ref VirtualMachineConfigSpec spec, MachineProfile profile)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            // Unlike the other Set methods, this one does not create a missing spec; it asserts
            // that the caller passed one.
            Trace.AssertNotNull(spec, "VirtualMachineConfigSpec");

            string version = GetCustomHwVersion(profile);
            // Nothing is written unless the profile carries a valid version property, so
            // spec.version keeps whatever the caller had set.
            if (string.IsNullOrEmpty(version)) return;

            Logger.Out.Trace5("SET({0})", version);
            spec.version = version;
        }

        /// <summary>
        /// Checks are applied in a set order: read the property, skip when it equals the VM's
        /// current firmware, require the firmware in reconfigOption.SupportedFirmware, then require
        /// power-off when the registry check is on. A null spec is created only after all checks
        /// pass, so a call that changes nothing leaves a null spec null.
        /// </summary>
        internal void SetCustomHwFirmware(ref VirtualMachineConfigSpec spec, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            Trace.AssertNotNull(targetVM, "VirtualMachine");
            Trace.AssertNotNull(reconfigOption, "RecommendedReconfigOption");

            string firmware = GetCustomHwFirmware(profile);
            if (string.IsNullOrEmpty(firmware)) return;

            VirtualMachineConfigInfo original = targetVM.GetVirtualMachineConfigInfo();
            // A VM with no recorded firmware skips the equality test and goes on to the support
            // and power checks.
            if (original != null && !String.IsNullOrEmpty(original.firmware))
            {
                // Equality ignores case, so a request for the firmware already in use is a no-op
                // and needs neither support nor power-off.
                if (String.Compare(firmware, original.firmware, true) == 0)
                {
                    return;
                }
            }

            // Rejects firmware the host's recommended reconfiguration option does not list, naming
            // the firmware in the message.
            if (!reconfigOption.SupportedFirmware.Contains(firmware))
            {
                string message = string.Format(Resource.NotSupportedFirmware, firmware);

                Logger.Out.Trace1(message);
                throw new OperationException(message);
            }

            // The registry value defaults to 1, so by default a firmware change on a VM that is on
            // or suspended is refused.
            if (RegistryUtility.TryGetDword(POWERSTATUS_REG, 1) == 1)
            {
                if (targetVM.PowerState != VirtualMachinePowerState.poweredOff)
                {
                    string message = string.Format(Resource.PowerOnNotAllowedDeviceCustomize, targetVM.Name, "Firmware");

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }
            }

            Logger.Out.Trace5("SET({0})", firmware);
            if (spec == null)
            {
                spec = new VirtualMachineConfigSpec();
            }
            spec.firmware = firmware;
        }

        /// <summary>
        /// Checks run in order: no change, too many cores for the CPU count, CPU count not
        /// divisible, too many sockets, then power state. The CPU count comes from the spec when
        /// this reconfiguration already sets numCPUs, so this call belongs after the CPU count has
        /// been written to the spec.
        /// </summary>
        internal void SetCustomVcpuCoresPerSocket(ref VirtualMachineConfigSpec spec, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            Trace.AssertNotNull(targetVM, "VirtualMachine");
            Trace.AssertNotNull(reconfigOption, "RecommendedReconfigOption");

            int reqCoresPerSocket = GetCustomVcpuCoresPerSocket(profile, targetVM);
            // A request equal to the current value, which includes the missing-property case,
            // leaves the spec alone.
            if (reqCoresPerSocket == targetVM.NumCoresPerSocket) return;

            // Uses the numCPUs about to be applied when the spec carries it; otherwise the VM's
            // present CPU count.
            int currentNumCPUs = (spec != null && spec.numCPUsSpecified) ? spec.numCPUs : targetVM.CPU;
            // Caps the count at SupportedMaxCpuCores before the upper-bound test. For example,
            // with 8 CPUs and a cap of 64, a request of 16 cores per socket exceeds 8 and throws
            // CoresCountTooMuch reporting 8.
            int reconfigNumCPUs = currentNumCPUs > reconfigOption.SupportedMaxCpuCores ? reconfigOption.SupportedMaxCpuCores : currentNumCPUs;
            if (reqCoresPerSocket > reconfigNumCPUs)
            {
                string message = string.Format(Resource.CoresCountTooMuch, reconfigNumCPUs);

                Logger.Out.Trace1(message);
                throw new OperationException(message);
            }
            // The CPU count must split evenly into sockets: 6 CPUs at 4 per socket leaves 2 over
            // and throws CoresCountIncorrect reporting 6.
            if (((currentNumCPUs % reqCoresPerSocket) != 0))
            {
                string message = string.Format(Resource.CoresCountIncorrect, currentNumCPUs);

                Logger.Out.Trace1(message);
                throw new OperationException(message);
            }
            // The socket count is CPUs divided by cores per socket. With 16 CPUs at 2 per socket
            // and a limit of 4 sockets, 8 sockets are too many, and the message reports 16 / 4 = 4
            // as the needed cores per socket.
            if ((currentNumCPUs / reqCoresPerSocket) > reconfigOption.SupportedMaxCpuSockets)
            {
                // Integer division, so the reported minimum is rounded down.
                int reqMinCoresPerSocket = (currentNumCPUs / reconfigOption.SupportedMaxCpuSockets);
                string message = string.Format(Resource.CoresCountTooLittle, reqMinCoresPerSocket);

                Logger.Out.Trace1(message);
                throw new OperationException(message);
            }
            if (RegistryUtility.TryGetDword(POWERSTATUS_REG, 1) == 1)
            {
                if (targetVM.PowerState != VirtualMachinePowerState.poweredOff)
                {
                    string message = string.Format(Resource.PowerOnNotAllowedCoresCustomize, targetVM.Name);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }
            }

            Logger.Out.Trace5("SET({0})", reqCoresPerSocket);
            if (spec == null)
            {
                spec = new VirtualMachineConfigSpec();
            }
            spec.numCoresPerSocket = reqCoresPerSocket;
            // The Specified flag is what makes the serializer send numCoresPerSocket; without it
            // the value would not reach the server.
            spec.numCoresPerSocketSpecified = true;
        }

        /// <summary>
        /// Returns the first pending device change whose device key equals the given device's key,
        /// or null for a null or empty list or no match.
        /// </summary>
        private VirtualDeviceConfigSpec GetVirtualDeviceConfigSpec(List<VirtualDeviceConfigSpec> deviceSpecList, VirtualDevice device)
        {
            if ((deviceSpecList != null) && (deviceSpecList.Count > 0))
            {
                foreach (var deviceSpec in deviceSpecList)
                {
                    if (deviceSpec.device.key == device.key)
                    {
                        return deviceSpec;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a device change with the given operation and no file operation, so the remove and
        /// add specs made from it only detach or attach device objects.
        /// </summary>
        private VirtualDeviceConfigSpec CreateVirtualDeviceConfigSpec(VirtualDevice device, VirtualDeviceConfigSpecOperation operation)
        {
            return new VirtualDeviceConfigSpec
            {
                fileOperationSpecified = false,
                operation = operation,
                operationSpecified = true,
                device = device,
            };
        }

        /// <summary>
        /// Adds NIC type changes to the spec. When existing NICs may be replaced, each one (sorted,
        /// numbered from 1) whose requested type differs becomes a remove plus an add. A pending
        /// edit on such a NIC is replaced by that pair, and the new card takes the backing from the
        /// edit. Pending NIC adds are numbered after the existing NICs and have their device
        /// swapped for the requested type. The final deviceChange keeps the untouched entries first
        /// and the processed ones after them.
        /// </summary>
        internal void SetCustomVnicDevice(ref VirtualMachineConfigSpec spec, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption, bool isOriginalDeviceRemovable)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            Trace.AssertNotNull(targetVM, "VirtualMachine");
            Trace.AssertNotNull(reconfigOption, "RecommendedReconfigOption");

            Dictionary<int, VirtualEthernetCard> nicDictionary = new Dictionary<int, VirtualEthernetCard>();
            // The number of NIC slots comes from the reconfiguration option; if
            // SupportedMaxHwLimitNumNic is zero or less the dictionary stays empty and no NIC gets
            // a custom type.
            for (int nicNum = 1; nicNum <= reconfigOption.SupportedMaxHwLimitNumNic; nicNum++)
            {
                nicDictionary.Add(nicNum, GetCustomVnicDevice(profile, nicNum));
            }

            // Works on a copy, so spec.deviceChange is left as it was unless something ends up in
            // replace.
            List<VirtualDeviceConfigSpec> change = (spec == null || spec.deviceChange == null) ?
                new List<VirtualDeviceConfigSpec>() : new List<VirtualDeviceConfigSpec>(spec.deviceChange);
            List<VirtualDeviceConfigSpec> replace = new List<VirtualDeviceConfigSpec>();

            var originalDevice = targetVM.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>();
            // Sorting with the card sort key gives each existing NIC a fixed position, and
            // position + 1 is the number used to look up its custom property.
            Array.Sort(originalDevice, VirtualEthernetCardObject.SortKey());
            // When the original NICs may not be replaced, this block is skipped and only pending
            // NIC adds can receive a custom type.
            if (isOriginalDeviceRemovable)
            {
                int nicNum = 0;
                for (int i = 0; i < originalDevice.Length; i++)
                {
                    nicNum = (i + 1);
                    var nic = originalDevice[i];
                    // NICs beyond the supported slot count have no dictionary entry and keep their
                    // type.
                    var newnic = (nicDictionary.ContainsKey(nicNum)) ? nicDictionary[nicNum] : null;
                    var nicSpec = GetVirtualDeviceConfigSpec(change, nic);
                    if (nicSpec != null)
                    {
                        Logger.Out.Trace5("spec[{0}] -> nic#{1}", nicSpec.operation, nicNum);

                        if (nicSpec.operation == VirtualDeviceConfigSpecOperation.edit)
                        {
                            if (CheckCustomVnicDevice(nic, true, newnic, nicNum, profile, targetVM, reconfigOption))
                            {
                                // The replacement card takes its backing from the edited device,
                                // so the network the pending edit asked for carries over to the
                                // new card.
                                VirtualEthernetCardObject.CopyVirtualDeviceBackingInfo(nicSpec.device as VirtualEthernetCard, newnic);

                                // The edit is dropped because the remove and add below take its
                                // place.
                                change.Remove(nicSpec);

                                var removeSpec = CreateVirtualDeviceConfigSpec(nic, VirtualDeviceConfigSpecOperation.remove);
                                replace.Add(removeSpec);

                                var addSpec = CreateVirtualDeviceConfigSpec(newnic, VirtualDeviceConfigSpecOperation.add);
                                replace.Add(addSpec);
                            }
                            else
                            {
                                // A pending edit without a type change is moved unchanged to the
                                // end of the list.
                                change.Remove(nicSpec);
                                replace.Add(nicSpec);
                            }
                        }
                        else if (nicSpec.operation == VirtualDeviceConfigSpecOperation.remove)
                        {
                            // A pending removal is kept as it is and only moved to the end; the
                            // NIC is not given a new type.
                            change.Remove(nicSpec);
                            replace.Add(nicSpec);
                        }
                    }
                    else
                    {
                        Logger.Out.Trace5("spec[none] -> nic#{0}", nicNum);

                        if (CheckCustomVnicDevice(nic, true, newnic, nicNum, profile, targetVM, reconfigOption))
                        {
                            // With no pending change, the new card takes the backing the existing
                            // NIC has now.
                            VirtualEthernetCardObject.CopyVirtualDeviceBackingInfo(nic, newnic);

                            var removeSpec = CreateVirtualDeviceConfigSpec(nic, VirtualDeviceConfigSpecOperation.remove);
                            replace.Add(removeSpec);

                            var addSpec = CreateVirtualDeviceConfigSpec(newnic, VirtualDeviceConfigSpecOperation.add);
                            replace.Add(addSpec);
                        }
                    }
                }
            }

            // Pending additions of NIC devices are looked at next, since they are not among the
            // VM's current devices.
            if (change.Count > 0)
            {
                var replaceDeviceSpec = new List<VirtualDeviceConfigSpec>();
                foreach (var deviceSpec in change)
                {
                    if ((deviceSpec.device is VirtualEthernetCard) && (deviceSpec.operation == VirtualDeviceConfigSpecOperation.add))
                    {
                        replaceDeviceSpec.Add(deviceSpec);
                    }
                }
                if (replaceDeviceSpec.Count > 0)
                {
                    // Numbering continues from the existing NIC count: with 2 NICs on the VM, the
                    // first pending add is NIC 3 and the second is NIC 4.
                    int nicNum = originalDevice.Length;
                    foreach (var deviceSpec in replaceDeviceSpec)
                    {
                        nicNum++;

                        Logger.Out.Trace5("spec[add] -> nic#{0}", nicNum);
                        var newdevice = deviceSpec.device as VirtualEthernetCard;
                        var newnic = (nicDictionary.ContainsKey(nicNum)) ? nicDictionary[nicNum] : null;
                        if (CheckCustomVnicDevice(newdevice, false, newnic, nicNum, profile, targetVM, reconfigOption))
                        {
                            VirtualEthernetCardObject.CopyVirtualDeviceBackingInfo(newdevice, newnic);

                            // The add spec is kept and only its device object is swapped, so any
                            // other field set on the spec stays.
                            deviceSpec.device = newnic;
                        }
                        // The loop walks the separate replaceDeviceSpec list, so removing entries
                        // from change here does not affect its iteration; every pending NIC add
                        // moves to replace, changed or not.
                        change.Remove(deviceSpec);
                        replace.Add(deviceSpec);
                    }
                }
            }

            // The spec is touched, and created if null, only when some entry was processed;
            // processed entries are appended after the untouched ones.
            if (replace.Count > 0)
            {
                change.AddRange(replace);

                if (spec == null)
                {
                    spec = new VirtualMachineConfigSpec();
                }
                spec.deviceChange = change.ToArray();
            }
        }

        /// <summary>
        /// Returns true only when a new card is given and its runtime type differs from the current
        /// one. It throws if that type is not in SupportedEthernetCard. With the registry power
        /// check on and the VM not powered off, it throws unless the old card can be hot-removed
        /// (checked only when it exists) and the new card can be hot-added.
        /// </summary>
        private bool CheckCustomVnicDevice(VirtualEthernetCard nic, bool nicExist, VirtualEthernetCard newNic, int nicNum, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption)
        {
            if ((newNic != null) && nic.GetType() != newNic.GetType())
            {
                string target = string.Format("NIC#{0}", nicNum);
                if (!reconfigOption.SupportedEthernetCard.Contains(newNic.GetType()))
                {
                    string message = string.Format(Resource.NotSupportedDevice, target);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }

                if (RegistryUtility.TryGetDword(POWERSTATUS_REG, 1) == 1)
                {
                    if (targetVM.PowerState != VirtualMachinePowerState.poweredOff)
                    {
                        // nicExist is false for pending adds, so only hot-add support matters for
                        // them.
                        if (((nicExist && !reconfigOption.VnicHotRemovable(nic))) || (!reconfigOption.VnicHotAddable(newNic)))
                        {
                            string message = string.Format(Resource.PowerOnNotAllowedDeviceCustomize, targetVM.Name, target);

                            Logger.Out.Trace1(message);
                            throw new OperationException(message);
                        }
                    }
                }

                Logger.Out.Trace5("SET#{0} ({1} <= {2})", nicNum, newNic.GetType(), nic.GetType());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds SCSI controller type and sharing changes for buses 0 to 3. An existing controller
        /// whose type changes is replaced by a remove plus an add under a new temporary key, and
        /// pending disk adds that pointed at it are moved to that key. A sharing-only change
        /// becomes or updates an edit. Pending controller adds get the requested type and sharing
        /// in place under their own key.
        /// </summary>
        internal void SetCustomVscsiDevice(ref VirtualMachineConfigSpec spec, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption)
        {
            if (profile == null)
            {
                Logger.Out.Trace5("MachineProfile does not exist");
                return;
            }
            Trace.AssertNotNull(targetVM, "VirtualMachine");
            Trace.AssertNotNull(reconfigOption, "RecommendedReconfigOption");

            Dictionary<int, VirtualSCSIController> scsiDictionary = new Dictionary<int, VirtualSCSIController>();
            Dictionary<int, string> shareDictionary = new Dictionary<int, string>();
            // Four buses, numbered 0 to 3, are read from the profile; a controller on any other
            // bus number finds no entry and keeps its type and sharing.
            for (int busNum = 0; busNum < 4; busNum++)
            {
                scsiDictionary.Add(busNum, GetCustomVscsiDevice(profile, busNum));
                shareDictionary.Add(busNum, GetCustomVscsiDeviceShare(profile, busNum));
            }

            List<VirtualDeviceConfigSpec> change = (spec == null || spec.deviceChange == null) ?
                new List<VirtualDeviceConfigSpec>() : new List<VirtualDeviceConfigSpec>(spec.deviceChange);
            List<VirtualDeviceConfigSpec> replace = new List<VirtualDeviceConfigSpec>();

            var originalDevice = targetVM.GetVirtualDevicesWithoutSnapshot<VirtualSCSIController>();
            foreach (var dev in originalDevice)
            {
                int busNum = dev.busNumber;
                // Without a custom type the controller itself is the "new" controller, so
                // CheckCustomVscsiDevice sees equal types and at most a sharing change can result.
                var newctrl = (scsiDictionary.ContainsKey(busNum) && scsiDictionary[busNum] != null) ?
                    scsiDictionary[busNum] : dev;
                // The stored string is a VirtualSCSISharing name such as "physicalSharing",
                // produced by GetCustomVscsiDeviceShare.
                var newshare = (shareDictionary.ContainsKey(busNum) && !string.IsNullOrEmpty(shareDictionary[busNum])) ?
                    (VirtualSCSISharing)Enum.Parse(typeof(VirtualSCSISharing), shareDictionary[busNum]) : dev.sharedBus;
                var devSpec = GetVirtualDeviceConfigSpec(change, dev);
                if (devSpec != null)
                {
                    Logger.Out.Trace5("spec[{0}] -> scsi#{1}", devSpec.operation, busNum);

                    if (devSpec.operation == VirtualDeviceConfigSpecOperation.edit)
                    {
                        bool changeCtrl;
                        bool changeShare;
                        CheckCustomVscsiDevice(dev, true, newctrl, newshare, profile, targetVM, reconfigOption, out changeCtrl, out changeShare);
                        if (changeCtrl)
                        {
                            // The replacement takes the bus number from the pending edit's device
                            // rather than from the controller on the VM.
                            newctrl.busNumber = (devSpec.device as VirtualSCSIController).busNumber;
                            // A fresh negative key marks the replacement as a new device; the
                            // post-increment moves the counter on for the next replacement.
                            newctrl.key = newDeviceKey++;
                            newctrl.sharedBus = newshare;
                            // Pending disk adds attached to the old controller key would point at
                            // a device being removed, so they are moved to the new key first.
                            ChangeDeviceController(change, dev.key, newctrl.key);

                            change.Remove(devSpec);

                            var removeSpec = CreateVirtualDeviceConfigSpec(dev, VirtualDeviceConfigSpecOperation.remove);
                            replace.Add(removeSpec);

                            var addSpec = CreateVirtualDeviceConfigSpec(newctrl, VirtualDeviceConfigSpecOperation.add);
                            replace.Add(addSpec);
                        }
                        else
                        {
                            // With the same type and only a new sharing mode, the pending edit's
                            // controller is updated and the edit is kept.
                            if (changeShare)
                            {
                                (devSpec.device as VirtualSCSIController).sharedBus = newshare;
                            }
                            change.Remove(devSpec);
                            replace.Add(devSpec);
                        }
                    }
                    else if (devSpec.operation == VirtualDeviceConfigSpecOperation.remove)
                    {
                        // A pending removal of the controller is moved to the end unchanged; no
                        // type or sharing is applied to it.
                        change.Remove(devSpec);
                        replace.Add(devSpec);
                    }
                }
                else
                {
                    Logger.Out.Trace5("spec[none] -> scsi#{0}", busNum);

                    bool changeCtrl;
                    bool changeShare;
                    CheckCustomVscsiDevice(dev, true, newctrl, newshare, profile, targetVM, reconfigOption, out changeCtrl, out changeShare);
                    if (changeCtrl)
                    {
                        // With no pending change, the replacement stays on the bus the existing
                        // controller uses.
                        newctrl.busNumber = busNum;
                        newctrl.key = newDeviceKey++;
                        newctrl.sharedBus = newshare;
                        ChangeDeviceController(change, dev.key, newctrl.key);

                        var removeSpec = CreateVirtualDeviceConfigSpec(dev, VirtualDeviceConfigSpecOperation.remove);
                        replace.Add(removeSpec);

                        var addSpec = CreateVirtualDeviceConfigSpec(newctrl, VirtualDeviceConfigSpecOperation.add);
                        replace.Add(addSpec);
                    }
                    else if (changeShare)
                    {
                        // The controller object read from the VM is changed in place and sent back
                        // as an edit.
                        dev.sharedBus = newshare;

                        var editSpec = CreateVirtualDeviceConfigSpec(dev, VirtualDeviceConfigSpecOperation.edit);
                        replace.Add(editSpec);
                    }
                }
            }
            // Pending controller adds use their own bus number to pick a custom type and sharing.
            if (change.Count > 0)
            {
                var replaceDeviceSpec = new List<VirtualDeviceConfigSpec>();
                foreach (var deviceSpec in change)
                {
                    if ((deviceSpec.device is VirtualSCSIController) && (deviceSpec.operation == VirtualDeviceConfigSpecOperation.add))
                    {
                        replaceDeviceSpec.Add(deviceSpec);
                    }
                }
                if (replaceDeviceSpec.Count > 0)
                {
                    foreach (var deviceSpec in replaceDeviceSpec)
                    {
                        var ctrl = deviceSpec.device as VirtualSCSIController;
                        int busNum = ctrl.busNumber;
                        var newctrl = (scsiDictionary.ContainsKey(busNum) && scsiDictionary[busNum] != null) ?
                            scsiDictionary[busNum] : ctrl;
                        var newshare = (shareDictionary.ContainsKey(busNum) && !string.IsNullOrEmpty(shareDictionary[busNum])) ?
                            (VirtualSCSISharing)Enum.Parse(typeof(VirtualSCSISharing), shareDictionary[busNum]) : ctrl.sharedBus;
                        Logger.Out.Trace5("spec[add] -> scsi#{0}", busNum);

                        bool changeCtrl;
                        bool changeShare;
                        CheckCustomVscsiDevice(ctrl, false, newctrl, newshare, profile, targetVM, reconfigOption, out changeCtrl, out changeShare);
                        // Either kind of change puts newctrl into the spec; when no custom type
                        // exists newctrl is the same object, so only its sharing changes.
                        if (changeCtrl || changeShare)
                        {
                            newctrl.busNumber = busNum;
                            // The pending add's key is kept, so devices in the same spec that
                            // already name this controller stay attached to it.
                            newctrl.key = ctrl.key;
                            newctrl.sharedBus = newshare;

                            deviceSpec.device = newctrl;
                        }
                        change.Remove(deviceSpec);
                        replace.Add(deviceSpec);
                    }
                }
            }

            if (replace.Count > 0)
            {
                change.AddRange(replace);

                if (spec == null)
                {
                    spec = new VirtualMachineConfigSpec();
                }
                spec.deviceChange = change.ToArray();
            }
        }

        /// <summary>
        /// Reports through changeCtrl and changeShare, both false unless set below. A different
        /// type must be in SupportedDiskControllers and pass the hot-plug check when powered on.
        /// changeCtrl is set only for a new controller or one with no attached devices, so an
        /// existing controller with disks silently keeps its type.
        /// </summary>
        private void CheckCustomVscsiDevice(VirtualSCSIController ctrl, bool ctrlExist, VirtualSCSIController newCtrl, VirtualSCSISharing newShare, MachineProfile profile, VirtualMachine targetVM, RecommendedReconfigOption reconfigOption, out bool changeCtrl, out bool changeShare)
        {
            changeCtrl = changeShare = false;

            var target = string.Format("SCSI Controller(bus:{0})", ctrl.busNumber);

            if ((newCtrl != null) && (ctrl.GetType() != newCtrl.GetType()))
            {
                if (!reconfigOption.SupportedDiskControllers.Contains(newCtrl.GetType()))
                {
                    string message = string.Format(Resource.NotSupportedDevice, target);

                    Logger.Out.Trace1(message);
                    throw new OperationException(message);
                }

                if (RegistryUtility.TryGetDword(POWERSTATUS_REG, 1) == 1)
                {
                    if (targetVM.PowerState != VirtualMachinePowerState.poweredOff)
                    {
                        // && binds tighter than ||, so this reads (exists and not hot-removable)
                        // or (new type not hot-addable).
                        if (ctrlExist && !reconfigOption.VctrlHotRemovable(ctrl) || !reconfigOption.VctrlHotAddable(newCtrl))
                        {
                            string message = string.Format(Resource.PowerOnNotAllowedDeviceCustomize, targetVM.Name, target);

                            Logger.Out.Trace1(message);
                            throw new OperationException(message);
                        }
                    }
                }

                // An existing controller with devices attached does not get a type change, but its
                // sharing can still change below.
                if (!ctrlExist || ctrl.device == null || ctrl.device.Length == 0)
                {
                    Logger.Out.Trace5("SET#{0} ({1} <= {2})", ctrl.busNumber, newCtrl.GetType(), ctrl.GetType());

                    changeCtrl = true;
                }
            }

            // A sharing difference is reported whatever the type outcome; when changeCtrl is true
            // the new sharing rides on the replacement controller.
            if (ctrl.sharedBus != newShare)
            {
                if (RegistryUtility.TryGetDword(POWERSTATUS_REG, 1) == 1)
                {
                    // While powered on, a sharing change is allowed only when the controller is
                    // being replaced in the same call; an in-place sharing edit is refused.
                    if (targetVM.PowerState != VirtualMachinePowerState.poweredOff && !changeCtrl)
                    {
                        string message = string.Format(Resource.PowerOnNotAllowedDeviceCustomize, targetVM.Name, target);

                        Logger.Out.Trace1(message);
                        throw new OperationException(message);
                    }
                }

                Logger.Out.Trace5("SET#{0} ({1} <= {2})", ctrl.busNumber, newShare, ctrl.sharedBus);
                changeShare = true;
            }
        }

        /// <summary>
        /// Moves every pending add spec whose device hangs off orgKey onto newKey; edit and remove
        /// specs keep their old controller key.
        /// </summary>
        private void ChangeDeviceController(List<VirtualDeviceConfigSpec> specList, int orgKey, int newKey)
        {
            if ((specList != null) && (specList.Count > 0))
            {
                foreach (var deviceSpec in specList)
                {
                    if ((deviceSpec.device.controllerKey == orgKey) && (deviceSpec.operation == VirtualDeviceConfigSpecOperation.add))
                    {
                        deviceSpec.device.controllerKey = newKey;
                    }
                }
            }
        }

        /// <summary>
        /// 指定したデータストアに登録されているVMが存在しないことを確認します。
        /// </summary>
        /// <param name="conn">ESXにアクセスするConnectionを指定します。</param>
        /// <param name="host">接続しているESXのHostSystemを指定します。</param>
        /// <param name="datastoreName">データストアの名称を指定します。</param>
        /// <param name="datastore">データストアのDatastoreを指定します。</param>
        protected void CheckManagedObject(Connection conn, HostSystem host, string datastoreName, Datastore datastore)
        {
            // Refreshes the datastore's VM list so registrations made since the last read are
            // seen. Any registered VM or template blocks removal, and only the first one is named;
            // a template gets its own message.
            datastore.RefreshVm();
            var vms = datastore.GetVirtualMachines();
            if (vms.Length > 0)
            {
                if (vms[0].Template)
                {
                    throw new OperationException(string.Format(Resource.CanNotRemoveDatastoreWithTemplate, datastoreName, vms[0].Name));
                }

                throw new OperationException(string.Format(Resource.CanNotRemoveDatastoreWithVm, datastoreName, vms[0].Name));
            }

            // The file check runs only after the VM check has passed.
            CheckFileInfo(conn, host, datastoreName, datastore);
        }

        /// <summary>
        /// 指定したデータストアにファイルが存在しないことを確認します。
        /// </summary>
        /// <param name="conn">ESXにアクセスするConnectionを指定します。</param>
        /// <param name="host">接続しているESXのHostSystemを指定します。</param>
        /// <param name="datastoreName">データストアの名称を指定します。</param>
        /// <param name="datastore">データストアのDatastoreを指定します。</param>
        protected void CheckFileInfo(Connection conn, HostSystem host, string datastoreName, Datastore datastore)
        {
            // The registry value defaults to 1, so the file check is skipped unless
            // ForceDeleteDatastore is set to 0.
            if (RegistryUtility.TryGetDword("ForceDeleteDatastore", 1) != 0) return;

            // The bracketed datastore name is the root of its datastore path, so the search covers
            // the whole datastore.
            string searchPath = string.Format("[{0}]", datastoreName);

            host.RefreshDatastoreBrowser();
            HostDatastoreBrowserUtils helper = new HostDatastoreBrowserUtils(new HostDatastoreBrowser(conn, host.DatastoreBrowser));
            List<FileQuery> query = new List<FileQuery>();
            // Three queries are sent in one search: disk files, template configuration files and
            // VM configuration files.
            query.Add(helper.CreateVmDiskFileQuery(helper.CreateVmDiskFileQueryFlags(true, true, false, true, false), null));
            query.Add(helper.CreateTemplateConfigFileQuery(helper.CreateVmConfigFileQueryFlags(true), null));
            query.Add(helper.CreateVmConfigFileQuery(helper.CreateVmConfigFileQueryFlags(true), null));

            var task = helper.SearchDatastore(searchPath, query.ToArray(), true);
            WaitFor(task);

            // A null result means the search returned nothing and the datastore is treated as free
            // of such files.
            var result = task.GetDataObjectResults<HostDatastoreBrowserSearchResults[]>();

            if (result == null) return;

            // Results can come from more than one datastore, so the entry whose datastore
            // reference matches this one is picked.
            var searchResult = Array.Find<HostDatastoreBrowserSearchResults>(result, target => datastore.MorEquals(target.datastore));

            var info = FileInfoObject.CreateFileInfoObject(searchResult, true);

            if (info != null && info.Length > 0)
            {
                // Only the first file found is named in the error.
                throw new OperationException(string.Format(Resource.CanNotDeleteDatastoreExistFile, info[0].Path, datastoreName));
            }
        }

        /// <summary>
        /// ロックをかけてCMDBを更新します。
        /// </summary>
        /// <param name="conn">accessするConnectionを指定します。</param>
        /// <param name="manager">accessするManagerを指定します。</param>
        /// <param name="machine">CMDBのMachineを指定します。</param>
        /// <param name="host">accessするHostSystemを指定します。</param>
        /// <param name="withCollectFile">disk filesをCMDBに登録するかどうか指定します</param>
        protected void UpdateCmdbWithLock(Connection conn, Manager manager, Machine machine, HostSystem host, bool withCollectFile)
        {
            // Takes the locks in a fixed order: DatastoreOperation, then Machine, then Template,
            // each released in reverse. It then rescans all distributed switches and the host and
            // writes the converted host structure to the CMDB. GetDatastoreInfo.OperationCount is
            // raised for the whole call and lowered in the outer finally, even on failure.
            DateTime start = DateTime.Now;
            Interlocked.Increment(ref GetDatastoreInfo.OperationCount);
            try
            {
                lock (VMwareMutex.DatastoreOperation)
                {
                    bool machineLock = false;
                    try
                    {
                        while (!machineLock)
                        {
                            // Monitor.Enter with a lockTaken flag, so the finally below releases
                            // Machine only when it was really acquired.
                            Monitor.Enter(VMwareMutex.Machine, ref machineLock);
                            // While network configuration operations are running, this call gives
                            // Machine back unless its remaining time has fallen to a share of
                            // Timeout. The share is 20% plus 10% for each other datastore
                            // operation, capped at 80%. For example, with 3 concurrent datastore
                            // updates the share is 40%; with Timeout 600 the limit is 240, so a
                            // TimeLeft of 300 releases the lock and tries again.
                            if (ConfigureNetworkBase.OperationCount > 0)
                            {
                                int percentOfLeftTime = 20 + 10 * (GetDatastoreInfo.OperationCount - 1);
                                percentOfLeftTime = (percentOfLeftTime > 80) ? 80 : percentOfLeftTime;
                                int timeLeftLimit = Timeout * percentOfLeftTime / 100;
                                if (timeLeftLimit < TimeLeft)
                                {
                                    Monitor.Exit(VMwareMutex.Machine);
                                    machineLock = false;
                                }
                            }
                        }
                        bool templateLock = false;
                        try
                        {
                            Monitor.Enter(VMwareMutex.Template, ref templateLock);

                            // 時間調節
                            this.ExtendTimeout(start);

                            // Every distributed switch is refreshed and scanned before the host,
                            // and the same switch array is handed to the host conversion as
                            // collect data.
                            DistributedVirtualSwitchBase[] switches = DistributedVirtualSwitchBase.FindAll(conn);
                            foreach (DistributedVirtualSwitchBase sw in switches)
                            {
                                sw.RefreshAll();
                                sw.Scan();
                            }

                            host.RefreshAll();
                            // withCollectFile is passed to the host scan, which decides whether
                            // disk files are gathered for the CMDB.
                            host.Scan(true, withCollectFile);

                            VMServerMachineStructure hostStructure = null;
                            using (var l = new Logger.LevelShift(1))
                            {
                                hostStructure = VMwareHostMachine.Convert(host, manager, true, new HostSystemCollectData(switches));
                            }

                            // The CMDB write happens while all three locks are still held.
                            CmdbUtility.UpdateVMServer(machine, hostStructure, true, new NotifyMessageDelegate(NotifyMessage));
                        }
                        finally
                        {
                            if (templateLock)
                            {
                                Monitor.Exit(VMwareMutex.Template);
                            }
                        }
                    }
                    finally
                    {
                        if (machineLock)
                        {
                            Monitor.Exit(VMwareMutex.Machine);
                            machineLock = false;
                        }
                    }
                }
            }
            finally
            {
                Interlocked.Decrement(ref GetDatastoreInfo.OperationCount);
            }
        }

        /// <summary>
        /// ネットワークの設定からトラフィックシェーピングの設定情報を構築します。
        /// </summary>
        /// <param name="vm">ネットワークの設定を反映させたVMを指定します。</param>
        /// <param name="model">ネットワークの設定情報を指定します。</param>
        internal Dictionary<DistributedVirtualSwitchPortConnection, NetworkProfile> CreateTrafficShapingMapping(VirtualMachine vm, NetworkDeviceConfigBuilderModel model)
        {
            // NICs are numbered from 1 in the order GetVirtualDevicesWithoutSnapshot returns them,
            // and the number advances for every NIC, including those not on a distributed port.
            // Only NICs on a distributed virtual port that also have a network profile for their
            // number get an entry. A VM with no such NIC yields an empty map.
            var map = new Dictionary<DistributedVirtualSwitchPortConnection, NetworkProfile>();

            // Refreshed first so the devices reflect a reconfiguration just applied.
            vm.RefreshAll();

            int nicNum = 1;
            foreach (var nic in vm.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>())
            {
                var backing = nic.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                if (backing.IsNotNull())
                {
                    var profile = model.GetNetworkProfile(nicNum);
                    if (profile.IsNotNull())
                    {
                        map.Add(backing.port, profile);
                    }
                }
                nicNum++;
            }
            return map;
        }

        /// <summary>
        /// 分散仮想スイッチのトラフィックシェーピングの情報を更新します。
        /// </summary>
        /// <param name="conn">Connectionを指定します。</param>
        /// <param name="map">Keyに分散仮想スイッチのポートへの関連付け情報を指定し、Valueにトラフィックシェーピングの情報を指定します。</param>
        protected void UpdateDvPortTrafficShaping(Connection conn, Dictionary<DistributedVirtualSwitchPortConnection, NetworkProfile> map)
        {
            // An empty map returns before any switch is looked up.
            if (map.Count() == 0)
            {
                return;
            }

            // All switches are added to one ManagedObjectPack and refreshed together before their
            // ports are read.
            var dvsFolder = new ManagedObjectPack(conn);

            var switches = DistributedVirtualSwitchBase.FindAll(conn);
            Array.ForEach(switches, dvsFolder.Add);
            dvsFolder.RefreshAll();

            foreach (var sw in switches)
            {
                // Each switch receives only the entries whose port connection names its UUID; a
                // switch with none returns at once in the next overload.
                UpdateDvPortTrafficShaping(sw, map.Where(m => m.Key.switchUuid == sw.RawUuid));
            }
        }

        /// <summary>
        /// 分散仮想スイッチのトラフィックシェーピングの情報を更新します。
        /// </summary>
        /// <param name="sw">分散仮想スイッチのオブジェクトを指定します。</param>
        /// <param name="map">Keyに分散仮想スイッチのポートへの関連付け情報を指定し、Valueにトラフィックシェーピングの情報を指定します。</param>
        protected void UpdateDvPortTrafficShaping(DistributedVirtualSwitchBase sw, IEnumerable<KeyValuePair<DistributedVirtualSwitchPortConnection, NetworkProfile>> map)
        {
            if (map.Count() == 0)
            {
                return;
            }

            // Only non-null port keys are fetched, so connections without a port key are dropped
            // here.
            var ports = sw.FetchDVPorts(map.Select(m => m.Key).Select(p => p.portKey).Where(k => k.IsNotNull()));
            if (ports.IsNull())
            {
                return;
            }

            var portMap = new Dictionary<DistributedVirtualPort, NetworkProfile>();
            foreach (var port in ports)
            {
                // FirstOrDefault returns a default pair with a null Key when no entry has this
                // port key, which the next line checks.
                var pair = map.FirstOrDefault(m => m.Key.portKey == port.key);
                if (!pair.Key.IsNull())
                {
                    portMap.Add(port, pair.Value);
                }
            }
            UpdateDvPortTrafficShaping(sw, portMap);
        }

        /// <summary>
        /// 分散仮想スイッチのトラフィックシェーピングの情報を更新します。
        /// </summary>
        /// <param name="sw">分散仮想スイッチのオブジェクトを指定します。</param>
        /// <param name="map">Keyに分散仮想スイッチのポートのオブジェクトを指定し、Valueにトラフィックシェーピングの情報を指定します。</param>
        protected void UpdateDvPortTrafficShaping(DistributedVirtualSwitchBase sw, Dictionary<DistributedVirtualPort, NetworkProfile> map)
        {
            // Nothing is sent when the map is empty, or when no port has any shaping policy to
            // apply.
            if (map.Count() == 0)
            {
                return;
            }

            // ToArray runs the lazy CreateDvPortConfigSpec iterator once, so specs are built only
            // here.
            var specs = CreateDvPortConfigSpec(map).ToArray();
            if (specs.Length > 0)
            {
                var task = sw.ReconfigureDVPort(specs);
                WaitFor(task);
            }
        }

        /// <summary>
        /// 指定した分散仮想スイッチのポートの構成情報を作成します。
        /// </summary>
        /// <param name="map">Keyに分散仮想スイッチのポートのオブジェクトを指定し、Valueにトラフィックシェーピングの情報を指定します。</param>
        protected IEnumerable<DVPortConfigSpec> CreateDvPortConfigSpec(Dictionary<DistributedVirtualPort, NetworkProfile> map)
        {
            // Lazily yields one "edit" spec per port whose profile has an In or Out shaping
            // policy. Each policy is converted together with the port's current setting for that
            // direction. A direction with no policy is left unset, and a port with neither
            // direction yields nothing.
            foreach (var port in map)
            {
                var setting = port.Key.config.setting;
                var spec = new DVPortConfigSpec();
                spec.operation = "edit";
                spec.key = port.Key.key;
                spec.setting = new DVPortSetting();
                var inPolicy = port.Value.TrafficShapingPolicies.FirstOrDefault(t => t.Type == TrafficShapingType.In);
                if (inPolicy.IsNotNull())
                {
                    spec.setting.inShapingPolicy = DVSTrafficShapingPolicyObject.ConvertForPort(setting.inShapingPolicy, inPolicy);
                }
                var outPolicy = port.Value.TrafficShapingPolicies.FirstOrDefault(t => t.Type == TrafficShapingType.Out);
                if (outPolicy.IsNotNull())
                {
                    spec.setting.outShapingPolicy = DVSTrafficShapingPolicyObject.ConvertForPort(setting.outShapingPolicy, outPolicy);
                }

                if (spec.setting.inShapingPolicy.IsNotNull() || spec.setting.outShapingPolicy.IsNotNull())
                {
                    Logger.Out.Trace1("DvPort {0}({1})", port.Key.key, port.Key.dvsUuid);
                    yield return spec;
                }
            }
        }

        /// <summary>
        /// RefreshStorageSystemのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        /// <param name="storageSystem">StorageSystemを指定します。</param>
        protected void RefreshStorageSystem(HostSystem host, HostStorageSystem storageSystem)
        {
            // A timeout from the refresh call is not treated as a failure: it waits for the host's
            // in-progress RefreshStorageSystem task to finish instead. Every other exception is
            // rethrown unchanged.
            try
            {
                storageSystem.RefreshStorageSystem();
            }
            catch (VMwareDotNetTimeoutException)
            {
                WaitForRefreshStorageSystem(host);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 指定したタスクのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="entity">対象となるManagedEntityを指定します。</param>
        /// <param name="taskName">タスク名を指定します。</param>
        private void WaitForTask(ManagedEntity entity, string taskName)
        {
            // Looks for a task with this name that is still running on the entity; when none is
            // found, because it never started or has already ended, it logs and returns at once.
            Task task = Task.FindInProgressTaskByName(entity, taskName);
            if (task == null)
            {
                Logger.Out.Trace1("Not Found Task.");
                return;
            }
            WaitFor(task);
        }

        /// <summary>
        /// RefreshStorageSystemのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForRefreshStorageSystem(HostSystem host)
        {
            // Waits only when a RefreshStorageSystem task is still in progress on the host.
            WaitForTask(host, "RefreshStorageSystem");
        }

        /// <summary>
        /// RescanAllHbaのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForRescanAllHba(HostSystem host)
        {
            WaitForTask(host, "RescanAllHba");
        }

        /// <summary>
        /// RescanVmfsのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForRescanVmfs(HostSystem host)
        {
            WaitForTask(host, "RescanVmfs");
        }

        /// <summary>
        /// CreateVmfsDatastoreのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForCreateVmfsDatastore(HostSystem host)
        {
            WaitForTask(host, "CreateVmfsDatastore");
        }

        /// <summary>
        /// CreateNasDatastoreのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForCreateNasDatastore(HostSystem host)
        {
            WaitForTask(host, "CreateNasDatastore");
        }

        /// <summary>
        /// RemoveDatastoreのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForRemoveDatastore(HostSystem host)
        {
            WaitForTask(host, "RemoveDatastore");
        }

        /// <summary>
        /// DetachScsiLunのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForDetachScsiLun(HostSystem host)
        {
            WaitForTask(host, "DetachScsiLun");
        }

        /// <summary>
        /// DeleteScsiLunStateのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForDeleteScsiLunState(HostSystem host)
        {
            WaitForTask(host, "DeleteScsiLunState");
        }

        /// <summary>
        /// MountVmfsVolumeのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForMountDatastore(HostSystem host)
        {
            // The task name waited on is MountVmfsVolume, although the method name says datastore.
            WaitForTask(host, "MountVmfsVolume");
        }

        /// <summary>
        /// UnmountVmfsVolumeのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="host">対象となるHostSystemを指定します。</param>
        protected void WaitForUnmountDatastore(HostSystem host)
        {
            // The task name waited on is UnmountVmfsVolume, although the method name says
            // datastore.
            WaitForTask(host, "UnmountVmfsVolume");
        }

        /// <summary>
        /// MarkAsTemplateのメソッドの処理完了を待つための関数です。
        /// </summary>
        /// <param name="vm">対象となるVirtualMachineを指定します。</param>
        protected void WaitForMarkAsTemplate(VirtualMachine vm)
        {
            WaitForTask(vm, "MarkAsTemplate");
        }

        /// <summary>
        /// シャットダウン完了後のタスク状態取得に失敗するのを防ぐために、シャットダウン完了から一定時間経過するまで待機します。
        /// <para>デフォルトの待ち時間は10秒です。</para>
        /// </summary>
        internal void WaitForTimeAfterShutdown()
        {
            // Seconds come from the registry with a default of 10; zero or a negative value skips
            // the wait.
            int sec = RegistryUtility.TryGetDword("ForceWaitForPowerStatus", 10);
            if (sec > 0)
            {
                Thread.Sleep(sec * 1000);
            }
        }

        /// <summary>
        /// guestosが新しいデバイスを正しく認識するまで待機する時間を取得します。
        /// <para>デフォルトの待ち時間は30秒です。</para>
        /// </summary>
        internal void WaitForTimeAfterGuestOsRecognizeDeivces()
        {
            // Seconds come from the registry with a default of 30; zero or a negative value skips
            // the wait.
            int sec = RegistryUtility.TryGetDword("WaitForTimeAfterGuestOsRecognizeDeivces", 30);
            if (sec > 0)
            {
                Thread.Sleep(sec * 1000);
            }
        }

        /// <summary>
        /// MachineProfileで制御するデバイスの再起動を必要とする変更を行うかどうかを判定します。
        /// </summary>
        /// <param name="profile">判定するMachineProfileを指定します。</param>
        /// <param name="checkCpu">CPUを判定するかどうかを設定します。</param>
        /// <param name="checkMemory">Memoryを判定するかどうか設定します。</param>
        /// <param name="checkNic">NICを判定するかどうか設定します。</param>
        /// <param name="checkDisk">Diskを判定するかどうか設定します。</param>
        internal bool IsChagnedDevice(MachineProfile profile, bool checkCpu = false, bool checkMemory = false, bool checkNic = false, bool checkDisk = false)
        {
            // Checks in order and returns on the first match. CPU or memory count only when their
            // Request is UseTheSame; NIC or disk count when any of their profiles has Request
            // Create. A null profile, or no enabled check matching, returns false.
            if (profile.IsNull()) return false;

            if (checkCpu && profile.CpuProfile.IsNotNull() && profile.CpuProfile.Request == ProfileRequest.UseTheSame)
            {
                return true;
            }

            if (checkMemory && profile.MemoryProfile.IsNotNull() && profile.MemoryProfile.Request == ProfileRequest.UseTheSame)
            {
                return true;
            }

            if (checkNic)
            {
                if (profile.NetworkProfiles.Any(n => n.Request == ProfileRequest.Create))
                {
                    return true;
                }
            }

            if (checkDisk)
            {
                if (profile.StorageProfiles.Any(s => s.Request == ProfileRequest.Create))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// AfterDeploy実行のために、デバイスの変更を適用させてゲストOSに認識させるかどうか判定します。
        /// </summary>
        /// <param name="machineProfile">判定するMachineProfileを指定します。</param>
        /// <param name="customProfile">判定するCustomProfileを指定します。</param>
        /// <returns>デバイスの変更を適用させる場合はTrueを返します。</returns>
        internal bool NeedWaitForGuestOsRecognizedDevice(MachineProfile machineProfile, CustomProfile customProfile)
        {
            // Returns false without a custom profile or when the once-boot-before-Sysprep setting
            // is off. Otherwise the trigger list picks which device kinds IsChagnedDevice checks;
            // for example triggers "NIC" and "DISK" check only for created NICs and disks. Trigger
            // names must match in upper case exactly.
            if (customProfile.IsNull()) return false;

            if (new CustomPropertyUtils(customProfile.CustomProperties).OnceBootBeforeSysprep().Not()) return false;

            IEnumerable<string> triggers = new CustomPropertyUtils(customProfile.CustomProperties).OnceBootBeforeSysprepTrigger();
            return IsChagnedDevice(machineProfile, triggers.Any(d => d == "CPU"), triggers.Any(d => d == "MEMORY"), triggers.Any(d => d == "NIC"), triggers.Any(d => d == "DISK"));
        }

        /// <summary>
        /// ゲストOSがデバイスを正しく認識するまで待機します。
        /// </summary>
        /// <param name="vm">変更した仮想デバイスを反映させたVirtualMachineを指定します。</param>
        /// <param name="machineProfile">変更後のデバイスのMachineProfileを指定します。</param>
        /// <param name="customProfile">変更後のデバイスのCustomProfileを指定します。</param>
        protected void WaitForPreBootBeforeSysprep(VirtualMachine vm, MachineProfile machineProfile, CustomProfile customProfile)
        {
            // Captures the NIC array once, so the same NICs disconnected before the boot are
            // reconnected at the end.
            if (NeedWaitForGuestOsRecognizedDevice(machineProfile, customProfile).Not()) return;

            vm.RefreshAll();

            // RunWithoutRebootで起動するリンクモードの可能性があるので、NICの接続状態を切る。
            VirtualEthernetCard[] nics = vm.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>();
            // A null task means there was no connection state to change, so there is nothing to
            // wait for.
            Task updateTask = vm.UpdateConectionState(nics, false, vm.PowerState);
            if (updateTask.IsNotNull())
            {
                WaitFor(updateTask);
            }

            // 新しいデバイスを認識させるために再起動
            WaitFor(vm.PowerOn(), ExpectedPowerOn);
            // The boot counts as done only after the guest is running, the VM is stable and the
            // device-recognition condition holds, in that order.
            WaitFor(vm, GuestState.running);
            WaitForStable(vm);
            WaitFor(vm, new GuestOsRecognizeDeivces(vm));

            // OSが新しいデバイスを正しく認識するのを待機
            WaitForTimeAfterGuestOsRecognizeDeivces();

            // OSを再起動せずに、シャットダウンして最終認識を行う
            updateTask = vm.TryShutdownAndPowerOff();
            if (updateTask.IsNotNull())
            {
                WaitFor(updateTask);
            }
            // The power-off wait runs even when no shutdown task was returned, so the VM must
            // reach poweredOff either way.
            WaitFor(vm, VirtualMachinePowerState.poweredOff);

            // 認識完了後に、一旦シャットダウンしてイベントのリリースとファイルハンドルのクローズを待つ。
            WaitForTimeAfterShutdown();

            // 前処理で外したNICの接続を戻す。
            updateTask = vm.UpdateConectionState(nics, true, vm.PowerState);
            if (updateTask.IsNotNull())
            {
                WaitFor(updateTask);
            }
        }

        /// <summary>
        /// ゲストOSを操作可能な電源状態であることを検査します。
        /// </summary>
        /// <param name="vm">検査するVirtualMachineを指定します。</param>
        internal void CheckVirtualMachineState(VirtualMachine vm)
        {
            // Reads the power state fresh from the server rather than the cached value. Anything
            // but poweredOn throws InvalidStateException; ExecuteScript passes this method as the
            // check run during file deployment.
            if (vm.RefreshPowerState() != VirtualMachinePowerState.poweredOn)
            {
                throw new InvalidStateException(string.Format(Resource.PowerStatusNotOn, vm.Name));
            }

            Logger.Out.Trace5("InProcess: {0}", vm.PowerState);
        }

        /// <summary>
        /// 転送ファイルのインスタンスを生成します。
        /// </summary>
        /// <param name="osFamily">ゲストOSのファミリーを指定します。</param>
        /// <param name="scenario">転送するファイルの情報を指定します。</param>
        /// <param name="permission">指定した権限を指定します。</param>
        /// <param name="isExecute">実行するかどうかを指定します。</param>
        internal TransferFile CreateTransferFile(string osFamily, Scenario scenario, DeployFilePermission permission, bool isExecute)
        {
            // An explicit operating system type in the permission wins. With NotDefine, a
            // linuxGuest family gives Linux and every other family, including an unrecognised one,
            // gives Windows. The destination file name is the file name part of the scenario path.
            var osfamily = VMwareEnum.ConvertToVirtualMachineGuestOsFamilyType(osFamily);
            var ostype = permission.OperatingSystemType.Equals(OperatingSystemType.NotDefine)
                ? (osfamily == VirtualMachineGuestOsFamilyType.linuxGuest) ? OperatingSystemType.Linux : OperatingSystemType.Windows
                : permission.OperatingSystemType;

            return TransferFile.Create(ostype, scenario.Path
                , permission.DeployPath, Path.GetFileName(scenario.Path), permission.FilePermission, permission.DirectoryPermission, permission.UserName, isExecute);
        }

        /// <summary>
        /// 指定した情報からファイルの配備を行い、そのファイルを実行します。
        /// </summary>
        /// <param name="machine">デプロイ先のマシン情報を指定します。</param>
        /// <param name="vm">デプロイ先のVirtualMachineを指定します。</param>
        /// <param name="scriptFilePath">デプロイするファイルのパスを指定します。</param>
        /// <param name="osType">OSの種別を指定します。</param>
        /// <param name="destinationPath">デプロイ先のパスを指定します。</param>
        /// <param name="customProfile">ゲストOSの認証情報を保持しているCustomProfileを指定します。</param>
        /// <param name="vmServerManager">アクセスし向けるVMServerのManagerを指定します。</param>
        /// <param name="overwrite">配置先にファイルが上書きされるかどうかを指定します。</param>
        /// <param name="timeoutSec">ファイル配置やゲストOSの操作のタイムアウト秒を指定します。</param>
        /// <param name="logLevel">ゲストOSで実行するファイル内でのログ保存レベルを指定します。</param>
        /// <param name="deployFile">配備するファイルを管理するDeployFileのインスタンスが格納されます。</param>
        internal GuestOsScript ExecuteScript(Machine machine, VirtualMachine vm,
            string scriptFilePath, OperatingSystemType osType, string destinationPath, CustomProfile customProfile,
            Manager vmServerManager, bool overwrite, CustomPropertyUtils customProperties, Dictionary<string, string> env, int timeoutSec, int logLevel, out DeployFile deployFile)
        {
            // deployFile is set to null first, so it stays null on the early return for invalid
            // credentials.
            deployFile = null;

            Scenario scenario = new Scenario() { Path = scriptFilePath };
            DeployFilePermission permission = new DeployFilePermission() { OperatingSystemType = osType, DeployPath = destinationPath };
            TransferFile transferFile = CreateTransferFile(vm.GuestFamily, scenario, permission, true);
            // Guest credentials are looked up from the machine and custom profile using name
            // patterns keyed on the guest id.
            GuestOsAuth auth = GuestOsAuth.Create(machine, customProfile, vm.GuestId, "{0}Account", "{0}Password");
            if (auth.IsValid.Not())
            {
                // Invalid credentials return a null script without deploying anything, so callers
                // must check for null.
                return null;
            }

            deployFile = DeployFile.Create(transferFile, vm, auth, overwrite);
            EsxOsAuth esxAuth = new EsxOsAuth(vmServerManager);

            // The power-state check is handed to Deploy as a callback, so the deployment stops
            // with InvalidStateException if the VM is not powered on.
            deployFile.Deploy(esxAuth, timeoutSec, () => { this.CheckVirtualMachineState(vm); });

            GuestOsScript guestOsScript = new GuestOsScript(deployFile, esxAuth, logLevel);
            if (customProperties.IsNotNull())
            {
                // Custom properties become environment variables first; the explicit env
                // dictionary is applied after them.
                guestOsScript.UpdateEnvironmentVar(customProperties.ToDictionary());
            }
            if (env.IsNotNull())
            {
                guestOsScript.UpdateEnvironmentVar(env);
            }
            // Execute starts the script; its exit code is read later through GetOutput, as
            // CheckServiceStartedScript does.
            guestOsScript.Execute();

            return guestOsScript;
        }

        /// <summary>
        /// 指定したHostSystemが接続状態であるかを判定します。
        /// </summary>
        /// <param name="host">判定するHostSystemを指定します。</param>
        /// <returns>接続状態であればtrueを返します。</returns>
        protected bool IsHostConnected(HostSystem host)
        {
            // Returns false and logs when the connection info lacks the host or its runtime, or
            // the state is anything but connected.
            HostConnectInfo hostInfo = host.GetHostConnectionInfo();
            if (hostInfo.host == null || hostInfo.host.runtime == null || hostInfo.host.runtime.connectionState != VimApi.HostSystemConnectionState.connected)
            {
                Trace.Log(Resource.VMServerNotConnected);
                return false;
            }
            return true;
        }

        /// <summary>
        /// VMが関連付けられているESXを確認し、移動していればCMDBの関連付けを切り替えます。
        /// </summary>
        /// <param name="host">VMが存在するHostSystemを指定します。</param>
        /// <param name="machine">CMDBのMachineを指定します。</param>
        /// <returns>HostSystemに対応するManagerを返します。取得に失敗した場合はnullを返します。</returns>
        protected Manager CheckAssociatedEsxAndSwap(HostSystem host, Machine machine)
        {
            // Compares the CMDB manager of the host the VM runs on with the manager the machine is
            // filed under. When they differ and the host's manager identifier is not empty, the VM
            // is moved to the host's manager while holding the Machine lock. Any failure except a
            // thread abort is logged and returns null.
            try
            {
                Manager hostManager = DbUtil.FindManagerByHostSystem(host);
                Manager vmManager = DbUtil.FindManagerByVirtualMachine(machine);
                if (hostManager.Identifier != vmManager.Identifier && hostManager.Identifier != Guid.Empty)
                {
                    DateTime start = DateTime.Now;
                    lock (VMwareMutex.Machine)
                    {
                        // Called with the time the lock wait began, since waiting on
                        // VMwareMutex.Machine used part of the operation's time.
                        this.ExtendTimeout(start);
                        Trace.Log("VirtualMachine might be moved");
                        CmdbUtility.MoveVM(machine, hostManager, ManagerType.VMServer);
                    }
                }
                return hostManager;
            }
            catch (ThreadAbortException)
            {
                // A thread abort is passed on rather than being turned into a null result.
                throw;
            }
            catch (Exception e)
            {
                Trace.Log("ESX manager reconnection failed : " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// VMが関連付けられているESXが接続状態であることを確認します。
        /// </summary>
        /// <param name="host">VMが存在するHostSystemを指定します。</param>
        /// <param name="machine">CMDBのMachineを指定します。</param>
        protected void CheckAssociatedEsxConnection(HostSystem host, Machine machine)
        {
            if (!IsHostConnected(host))
            {
                string message = string.Format(Resource.AssociatedServerDown, machine.Name);
                Trace.Log("ESX is not connected");
                throw new InvalidStateException(message);
            }
        }

        /// <summary>
        /// VMが関連付けられているESXの状態を確認します。
        /// </summary>
        /// <param name="vm">確認するVirtualMachineを指定します。</param>
        /// <param name="machine">CMDBのMachineを指定します。</param>
        /// <returns>ESXに対応するManagerを返します。</returns>
        protected Manager CheckAssociatedEsxState(VirtualMachine vm, Machine machine)
        {
            // The CMDB association is updated before the connection test, so a moved VM is
            // re-filed even when the new host then turns out to be disconnected and an exception
            // follows.
            HostSystem host = vm.GetAssociatedHost();
            Manager manager = CheckAssociatedEsxAndSwap(host, machine);
            CheckAssociatedEsxConnection(host, machine);
            return manager;
        }

        /// <summary>
        /// ゲストOSのサービス起動を待つスクリプトを配備して実行します。
        /// </summary>
        internal void InvokeWaitForServiceStarted(VirtualMachine vm, Machine machine, OsServiceSetting[] osServiceSettings, Manager vmServerManager, CustomProfile customProfile, CustomPropertyUtils customProperties, int timeoutSec, out DeployFile deployFile, out GuestOsScript script)
        {
            // Any family other than linuxGuest gets the Windows cache path and script.
            var osfamily = VMwareEnum.ConvertToVirtualMachineGuestOsFamilyType(vm.GuestFamily);
            OperatingSystemType osType = OperatingSystemType.NotDefine;
            string destinationPath = null;
            string scriptFilePath = null;
            if (osfamily != VirtualMachineGuestOsFamilyType.linuxGuest)
            {
                osType = OperatingSystemType.Windows;
                destinationPath = customProperties.WindowsScriptCachePath();
                scriptFilePath = customProperties.WindowsWaitServiceStartupScript();
            }
            else
            {
                osType = OperatingSystemType.Linux;
                destinationPath = customProperties.LinuxScriptCachePath();
                scriptFilePath = customProperties.LinuxWaitServiceStartupScript();
            }

            // Service names are joined with "/", so services A and B become "A/B"; the timeout is
            // passed as a seconds string.
            var env = new Dictionary<string, string>()
            {
                {"TALTANOR_STARTUP_SERVICE_NAMES", string.Join("/", osServiceSettings.Select(s => s.Name))},
                {"TALTANOR_STARTUP_SERVICE_TIMEOUT", timeoutSec.ToString()},
            };

            // Runs without overwriting an existing file and at log level 0; script and deployFile
            // are null when guest credentials are invalid.
            script = ExecuteScript(machine, vm, scriptFilePath, osType, destinationPath, customProfile, vmServerManager, false, customProperties, env, timeoutSec, 0, out deployFile);
        }

        /// <summary>
        /// サービス起動待ちスクリプトの実行結果を確認します。
        /// </summary>
        internal void CheckServiceStartedScript(Machine machine, GuestOsScript script, int timeoutSec)
        {
            // Waits up to timeoutSec for the script's exit code.
            int exitCode = script.GetOutput(timeoutSec);
            if (exitCode == 0) return;

            // Exit code 1 is only a warning: it is logged and notified, and the operation carries
            // on.
            if (exitCode == 1)
            {
                string message = string.Format(Resource.FailedWaitForOsServiceStarted, machine.Name, Resource.NotFoundService);
                Logger.Out.Trace1(message);
                NotifyMessage(EventHistoryLevel.Warning, message);
                return;
            }

            string errorMessage = string.Format(Resource.FailedToExecuteScript, machine.Name, script.DeployFile.TransferFile.FileName, exitCode);
            // Exit code 4 gets its own message; every other nonzero code reports the script file
            // name and the code.
            if (exitCode == 4)
            {
                errorMessage = Resource.DisabledOsServiceSetting;
            }
            throw new OperationException(errorMessage);
        }

        #region CMDB WRITE OPERATION

        /// <summary>
        /// CMDBを指定したHostSystemの物理情報で更新します。
        /// </summary>
        /// <param name="target">接続先のVirtualMachineを指定します。</param>
        /// <param name="machine">更新する対象のCMDBのMachineを指定します。</param>
        /// <param name="esx">ESXホストのManagerを指定します。</param>
        /// <param name="power">更新されるPowerStatusを指定します。</param>
        /// <param name="os">更新されるOperatingSystemStatusを指定します。</param>
        protected Machine UpdateCmdb(VirtualMachine target, Machine machine, Manager esx, PowerStatus power, OperatingSystemStatus os)
        {
            // The last delegate sets the model's OS and power status to the given values before
            // the CMDB write, so those fields come from the caller rather than from the VM.
            return machine.UpdateCmdb(target, esx, new NotifyMessageDelegate(this.NotifyMessage), t => { this.ExtendTimeout(t); }, null, s =>
            {
                s.Model.OperatingSystemStatus = os;
                s.Model.PowerStatus = power;
            });
        }

        protected void Reload(VirtualMachine vm)
        {
            try
            {
                // Reloading is off unless EnableReload is nonzero (default 0), and any failure is
                // only logged.
                if (RegistryUtility.TryGetDword("EnableReload", 0) != 0)
                {
                    vm.Reload();
                }
            }
            catch (Exception e)
            {
                Logger.Out.Trace1(e.Message);
            }
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Keys are the accepted custom property values, compared without case; values are the
        /// VMware NIC type names.
        /// </summary>
        private readonly Dictionary<string, string> nicTypeDict = new Dictionary<string, string>()
        {
            {"E1000", "VirtualE1000"},
            {"E1000e", "VirtualE1000e"},
            {"PCNet32", "VirtualPCNet32"},
            {"SriovEthernetCard", "VirtualSriovEthernetCard"},
            {"Vmxnet", "VirtualVmxnet"},
            {"Vmxnet2", "VirtualVmxnet2"},
            {"Vmxnet3", "VirtualVmxnet3"},
        };

        /// <summary>
        /// Keys are the accepted custom property values, compared without case; values are the
        /// VMware SCSI controller type names.
        /// </summary>
        private readonly Dictionary<string, string> scsiTypeDict = new Dictionary<string, string>()
        {
            {"BusLogic", "VirtualBusLogicController"},
            {"LsiLogic", "VirtualLsiLogicController"},
            {"LsiLogicSAS", "VirtualLsiLogicSASController"},
            {"pvscsi", "ParaVirtualSCSIController"},
            
        };

        /// <summary>
        /// Accepted sharing values; GetCustomVscsiDeviceShare appends "Sharing" to form the
        /// VirtualSCSISharing names noSharing, virtualSharing and physicalSharing.
        /// </summary>
        private readonly string[] shareTypeArray = new string[]
        {
            "no",
            "virtual",
            "physical",
        };

        /// <summary>
        /// Values of the disk zeroing property; only eager makes GetCustomVdiskDeviceZeroed return
        /// true.
        /// </summary>
        private const string diskTypeLazy = "lazy";
        private const string diskTypeEager = "eager";
        #endregion

        protected EntityOperation(Manager manager, int timeout) : base(manager, timeout)
        {
        }

        /// <summary>
        /// 指定したエンティティの状態がReadyであることを確認します。
        /// </summary>
        /// <param name="entity">確認するManagedEntityを指定します。</param>
        protected void CheckNoActiveTask(ManagedEntity entity)
        {
            Verbose.Log("called");
            if (!entity.IsActiveTask()) return;

            // WaitForCompleteTask is read through GetTimeout with a default of 30 and turned into
            // milliseconds; zero or less skips the wait.
            int timeout = GetTimeout("WaitForCompleteTask", 30) * 1000;
            if (timeout > 0)
            {
                this.WaitForTaskCompletion(entity, timeout);
            }

            // Checked again after the wait; a task still running ends in an OperationException,
            // named when the entity has a name.
            if (!entity.IsActiveTask()) return;

            string message = Resource.AnotherActiveTask;
            if (entity.Name != null)
            {
                message = string.Format(Resource.AnotherActiveTaskWithName, entity.Name);
                Trace.Log(message);
            }

            throw new OperationException(message);
        }
        /// <summary>
        /// 指定したVMwareのHeartbeatステータスであることを確認します。
        /// </summary>
        /// <param name="vm">確認するVMwareを指定します。</param>
        /// <param name="expected">確認するステータスの内容を指定します。</param>
        protected void CheckHeartbeatStatus(VirtualMachine vm, ManagedEntityStatus expected)
        {
            Verbose.Log("called");
            const string TRACE_VARIABLE = "vm.HeartbeatStatus";
            // Both checks go through Trace asserts, so a missing or different heartbeat status is
            // handled by Trace rather than by a return value.
            Trace.AssertNotNull(vm.HeartbeatStatus, TRACE_VARIABLE);
            Trace.AssertEquals(vm.HeartbeatStatus, expected, TRACE_VARIABLE);
            Verbose.Log("ok");
        }
        /// <summary>
        /// 指定したVMwareのゲストOSのステータスであることを確認します。
        /// </summary>
        /// <param name="vm">確認するVMwareを指定します。</param>
        /// <param name="expected">確認する内容を文字列で指定します。</param>
        protected void CheckGesutState(VirtualMachine vm, string expected)
        {
            Verbose.Log("called");
            const string TRACE_VARIABLE = "vm.guest.guestState";
            Trace.AssertNotNull(vm.GuestState, TRACE_VARIABLE);
            Trace.AssertEquals(vm.GuestState, expected, TRACE_VARIABLE);
            Verbose.Log("ok");
        }
        /// <summary>
        /// 指定したMachine情報を用いてESX上に存在するVMwareを見つけ出します。
        /// </summary>
        /// <param name="conn">見つけ出す際に用いるConnectionを指定します。</param>
        /// <param name="machine">見つけ出す際に用いるMachine情報を指定します。</param>
        protected VirtualMachine FindVirtualMachine(Connection conn, Machine machine)
        {
            // Tries in order: ExtendedUuid as an instance UUID, then Uuid, then Name, skipping an
            // empty or null value. Each failed identifier is added to the log line before the
            // final OperationException.
            Verbose.Log("called");
            string log = string.Empty;
            VirtualMachine vm = null;

            if (machine.ExtendedUuid != Guid.Empty)
            {
                string uuid = machine.ExtendedUuid.ToString();
                vm = VirtualMachine.FindByUuid(conn, uuid, true);
                if (vm != null) return vm;
                log = log + " instanceUuid=" + uuid;
            }

            if (machine.Uuid != Guid.Empty)
            {
                string uuid = machine.Uuid.ToString();
                vm = VirtualMachine.FindByUuid(conn, uuid);
                if (vm != null) return vm;
                log = log + " uuid=" + uuid;
            }

            if (machine.Name != null)
            {
                vm = VirtualMachine.FindByName(conn, machine.Name);
                if (vm != null) return vm;
                log = log + " name=" + machine.Name;
            }

            Trace.Log("vm not found :" + log);
            string message = string.Format(Resource.VMNotFoundWithName, machine.Name);
            throw new OperationException(message);
        }

        protected ComputeResource FindComputeResource(Connection conn, Machine machine)
        {
            Verbose.Log("called");
            // The compute resource is the parent of the host found for the machine, so host lookup
            // failures surface here as its OperationException.
            var host = this.FindHostSystem(conn, machine);
            return this.FindComputeResource(conn, host);
        }

        protected ComputeResource FindComputeResource(Connection conn, HostSystem host)
        {
            Verbose.Log("called");
            return host.GetParentComputeResource();
        }

        /// <summary>
        /// 指定したManagerの情報を用いてESX上に存在するHostSystemを見つけ出します。
        /// </summary>
        /// <param name="conn">見つけ出す際に用いるConnectionを指定します</param>
        /// <param name="manager">見つけ出す際に用いるManager情報を指定します。</param>
        protected HostSystem FindHostSystem(Connection conn, Manager manager)
        {
            // Tries in order: HostName as a DNS name, IpAddress, HostName as an inventory name,
            // then every address HostName resolves to by DNS. A DNS failure is only logged, so the
            // method still ends in VMServerNotFound.
            Verbose.Log("called");
            string log = string.Empty;
            HostSystem host = null;

            if (manager.HostName != null)
            {
                host = HostSystem.FindByDnsName(conn, manager.HostName);
                if (host != null) return host;
                log = log + " HostName=" + manager.HostName;
            }

            if (manager.IpAddress != null)
            {
                host = HostSystem.FindByIp(conn, manager.IpAddress.ToString());
                if (host != null) return host;
                log = log + " IpAddress=" + manager.IpAddress;
            }

            if (manager.HostName != null)
            {
                host = HostSystem.FindByName(conn, manager.HostName, true);
                if (host != null) return host;
                log = log + " FindName=" + manager.HostName;

                IPAddress[] addressAll;
                try
                {
                    addressAll = Dns.GetHostAddresses(manager.HostName);

                    foreach (var address in addressAll)
                    {
                        host = HostSystem.FindByIp(conn, address.ToString());
                        if (host != null) return host;
                        log = log + " DNS=" + address.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Trace.Log(ex.Message);
                }
            }

            Trace.Log("host not found :" + log);
            throw new OperationException(Resource.VMServerNotFound);
        }

        /// <summary>
        /// 指定したMachine情報を用いてESX上に存在するHostSystemを見つけ出します。
        /// </summary>
        /// <param name="conn">見つけ出す際に用いるConnectionを指定します</param>
        /// <param name="machine">見つけ出す際に用いるMachine情報を指定します。</param>
        protected HostSystem FindHostSystem(Connection conn, Machine machine)
        {
            // A machine Uuid that is empty or the all-F value skips the UUID lookup. When
            // ExtendedParameters holds a host UUID, that string is searched instead of
            // machine.Uuid.
            Verbose.Log("called");
            string log = string.Empty;
            HostSystem host = null;

            if (machine.Uuid != Guid.Empty && machine.Uuid != INVALID_HOST_UUID)
            {
                string uuid = machine.Uuid.ToString();
                if (machine.ExtendedParameters.ContainsKey(VMwareHostMachine.EXTENDED_HOST_UUID))
                {
                    uuid = machine.ExtendedParameters[VMwareHostMachine.EXTENDED_HOST_UUID];
                }
                host = HostSystem.FindByUuid(conn, uuid);
                if (host != null) return host;
                // The log shows machine.Uuid even when the extended host UUID was the one
                // searched.
                log = log + " Uuid=" + machine.Uuid;
            }

            // Machine.Name is tried as a DNS name, as an inventory name, as a literal IP address
            // if it parses as one, and finally through every address DNS resolves it to.
            if (machine.Name != null)
            {
                host = HostSystem.FindByDnsName(conn, machine.Name);
                if (host != null) return host;
                log = log + " HostName=" + machine.Name;

                host = HostSystem.FindByName(conn, machine.Name, true);
                if (host != null) return host;
                log = log + " FindName=" + machine.Name;

                IPAddress ip = null;
                if (IPAddress.TryParse(machine.Name, out ip))
                {
                    host = HostSystem.FindByIp(conn, ip.ToString());
                    if (host != null) return host;
                    log = log + " IpAddress=" + ip;
                }

                IPAddress[] addressAll;
                try
                {
                    addressAll = Dns.GetHostAddresses(machine.Name);

                    foreach (var address in addressAll)
                    {
                        host = HostSystem.FindByIp(conn, address.ToString());
                        if (host != null) return host;
                        log = log + " DNS=" + address.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Trace.Log(ex.Message);
                }
            }

            Trace.Log("host not found :" + log);
            throw new OperationException(string.Format(Resource.VMServerNotFoundWithName, machine.Name));
        }

        protected VirtualMachine FindTemplate(Connection conn, Scenario template)
        {
            Verbose.Log("called");
            string log = string.Empty;
            VirtualMachine vm = null;

            // The UUID branch only records the UUID in the log; the search itself is by
            // ManagedName.
            if (template.Uuid != Guid.Empty)
            {
                string uuid = template.Uuid.ToString();
                //テンプレートのuuidで検索するとvmとなってuuidがかぶったものが見つかるため、名前で検索する。
                if (vm != null) return vm;
                log = log + " Uuid=" + uuid;
            }

            if (template.ManagedName != null)
            {
                vm = VirtualMachine.FindByName(conn, template.ManagedName);
                if (vm != null) return vm;
                log = log + " Name=" + template.ManagedName;
            }

            Trace.Log("template not found :" + log);
            string message = string.Format(Resource.TemplateNotFound, template.ManagedName);
            throw new OperationException(message);
        }

        protected ClusterComputeResource FindClusterComputeResource(Connection conn, PhysicalGroup group)
        {
            Verbose.Log("called");
            string log = string.Empty;
            ClusterComputeResource ccr = null;

            // Only the group name is used, and a null name skips straight to the
            // OperationException.
            if (group.Name != null)
            {
                ccr = ClusterComputeResource.FindByName(conn, group.Name, true);
                if (ccr != null) return ccr;
                log += "Name=" + group.Name;
            }

            Trace.Log("ccr not found :" + log);
            string message = string.Format(Resource.ClusterNotFoundWithName, group.Name);
            throw new OperationException(message);
        }

        protected DistributedVirtualSwitchBase FindDistributedVirtualSwitch(Connection conn, NetworkDevice networkDevice)
        {
            Verbose.Log("called");
            string log = string.Empty;
            DistributedVirtualSwitchBase dvs = null;

            // Only port-group-based distributed switches are looked up; any other device type
            // throws OperationException at once.
            if (networkDevice.Type == NetworkDeviceType.Distributed_Virtual_Switch_based_on_Port_Group && networkDevice.Name != null)
            {
                dvs = DistributedVirtualSwitchBase.FindByName(conn, networkDevice.Name, true);
                if (dvs != null) return dvs;
                log += "Name=" + networkDevice.Name;
            }

            Trace.Log("dvs not found :" + log);
            string message = string.Format(Resource.DvSwitchNotFoundWithName, networkDevice.Name);
            throw new OperationException(message);
        }

        protected Datacenter FindDatacenter(Connection conn, PhysicalGroup group)
        {
            Verbose.Log("called");
            string log = string.Empty;
            Datacenter dc = null;

            if (group.Name != null)
            {
                dc = Datacenter.FindByName(conn, group.Name);
                if (dc != null) return dc;
                log += "Name=" + group.Name;
            }

            Trace.Log("dc not found :" + log);
            string message = string.Format(Resource.DatacenterNotFoundWithName, group.Name);
            throw new OperationException(message);
        }

        /// <summary>
        /// Found only by name; a null result throws OperationException naming the requested
        /// datastore.
        /// </summary>
        protected Datastore FindDatastore(Connection conn, string name)
        {
            Verbose.Log("called");
            Datastore ds = Datastore.FindByName(conn, name);
            if (ds != null) return ds;

            Trace.Log("ds not found :" + name);
            string message = string.Format(Resource.DatacenterNotFoundWithName, name);
            throw new OperationException(message);
        }

        /// <summary>
        /// インスタンスの生成の結果からゲストOSを操作可能なオブジェクトを生成します。
        /// </summary>
        /// <param name="task">Taskのインスタンスを指定します</param>
        /// <param name="name">名称を指定します。</param>
        protected VirtualMachine GetResultVirtualMachine(Task task, string name)
        {
            // If reading the VM from the task result throws, the error is logged and the VM is
            // looked up by name through WaitForVirtualMachineFound on the task's connection.
            try
            {
                return task.GetVirtualMachineResult();
            }
            catch (Exception e)
            {
                Trace.Log(e.Message);
            }
            return WaitForVirtualMachineFound(task.Conn, name);
        }

        /// <summary>
        /// 指定したComputeResourceでの指定した名称のリソースプールを返します。
        /// </summary>
        /// <param name="conn">Connectionを指定します。</param>
        /// <param name="cr">ComputeResourceを指定します。</param>
        /// <param name="stack">検索するリソースプールのページの階層構造を積むスタックを指定します。</param>
        /// <exception cref="OperationException">指定した条件に一致するリソースプールが見つからなかった場合に発生します。</exception>
        protected ResourcePool FindCorrespondByName(Connection conn, ComputeResource cr, Stack<ResourcePoolTreeElement> stack)
        {
            // Walks the compute resource's resource pool tree along the names in the stack; a
            // missing tree or a failed walk throws OperationException.
            Verbose.Log("called");
            ResourcePoolTree resourcePoolTree = cr.GetResourcePoolTree();
            if (resourcePoolTree != null)
            {
                ResourcePoolTreeElement element = resourcePoolTree.WalkByName(stack);
                if (element != null)
                {
                    return element.Self;
                }
            }
            Trace.Log("rp not found");
            string message = string.Format(Resource.ResourcePoolNotFound);
            throw new OperationException(message);
        }

        /// <summary>
        /// Machine情報がVMwareを示すものであるか判定します。
        /// </summary>
        /// <param name="machine">判定するMachine情報を指定します。</param>
        protected bool IsVMwareVirtualMachine(Machine machine)
        {
            // The machine types of this version: the same check as DbUtil's.
            return DbUtil.IsVMwareVirtualMachine(machine);
        }

        /// <summary>
        /// Machine情報がVMServerを示すものであるか判定します。
        /// </summary>
        /// <param name="machine">判定するMachine情報を指定します。</param>
        protected bool IsVMwareVMServer(Machine machine)
        {
            // The machine types of this version: the same check as DbUtil's.
            return DbUtil.IsVMwareVMServer(machine);
        }

        protected void CheckSourceHostConnection(HostSystem srcHost)
        {
            // Same connection test as IsHostConnected, but failure throws InvalidVMException
            // instead of returning false.
            HostConnectInfo hostInfo = srcHost.GetHostConnectionInfo();
            if (hostInfo.host == null || hostInfo.host.runtime == null || hostInfo.host.runtime.connectionState != VimApi.HostSystemConnectionState.connected)
            {
                Trace.Log(Resource.VMServerNotConnected);
                throw new InvalidVMException(Resource.VMServerNotConnected);
            }
        }

        /// <summary>
        /// PhysicalGroupに関連付けされたComputeResourceが、ClusterComputeResourceかどうかを判定します。
        /// </summary>
        /// <param name="group">判定対象のPhysicalGroupオブジェクトを指定します。</param>
        /// <returns>ClusterComputeResourceであれば、trueを返します。falseならそうではありません。</returns>
        protected bool IsClusterComputeResource(PhysicalGroup group)
        {
            // Only the presence of the key matters; its value is not read.
            return group.ExtendedParameters.ContainsKey("IsVMwareCluster");
        }

        /// <summary>
        /// 仮想マシンのSysprep待ち制御を行います。
        /// </summary>
        /// <param name="target">Sysprep待ち対象の仮想マシンオブジェクトを指定します。</param>
        /// <param name="isDHCP">IPアドレスの付与方法がDHCPアドレスである場合はtrueを指定します。</param>
        protected void WaitForSysprepCompletion(VirtualMachine target, VirtualMachine original, bool isDHCP)
        {
            // The decision is made from the refreshed original VM, while the waiting itself polls
            // the target VM.
            original.RefreshAll();

            if (!IsNeedToWaitForSysprep(original, isDHCP)) return;
            WaitForSysprep(target, isDHCP);
        }

        /// <summary>
        /// 仮想マシンのSysprep待ち制御を行います。
        /// </summary>
        /// <param name="vm">Sysprep待ち対象の仮想マシンオブジェクトを指定します。</param>
        /// <param name="isDHCP">IPアドレスの付与方法がDHCPアドレスである場合はtrueを指定します。</param>
        protected void WaitForSysprepCompletion(VirtualMachine vm, bool isDHCP)
        {
            vm.RefreshAll();

            if (!IsNeedToWaitForSysprep(vm, isDHCP)) return;
            WaitForSysprep(vm, isDHCP);
        }

        /// <summary>
        /// 仮想マシンのゲストOSがVistaやLonghorn系の場合、Sysprep完了待ち処理が必要かを判定します。
        /// </summary>
        /// <param name="vm">Sysprep待ち対象の仮想マシンオブジェクトを指定します。</param>
        /// <param name="isDHCP">IPアドレスの付与方法がDHCPアドレスである場合はtrueを指定します。</param>
        /// <returns>Sysprep完了待ちが必要ならばtrueを、不要ならばfalseを返します。</returns>
        private bool IsNeedToWaitForSysprep(VirtualMachine vm, bool isDHCP)
        {
            // A VM with no guest id always needs the wait, even before the registry switch is
            // read.
            if (vm.GuestId == null)
            {
                return true;
            }

            const string ENABLE_WAIT_SYSPREP = "EnableWaitForSysprep";
            const string ENABLE_WAIT_SYSPREP_ALL_GUESTOS = "EnableWaitForSysprepAllGuestOS";

            //
            // レジストリ "EnableWaitForSysprep" の値が0の時、処理をすり抜ける
            //
            if (RegistryUtility.TryGetDword(ENABLE_WAIT_SYSPREP, 0) == 0)
            {
                return false;
            }

            // The listed Windows guest ids, compared without case, always need the wait once it is
            // enabled.
            if (string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.winVistaGuest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.winVista64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.winLonghornGuest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.winLonghorn64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows7Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows7_64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows7Server64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows8Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows8Server64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows8_64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows9Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows9Server64Guest), true) == 0
                || string.Compare(vm.GuestId, Enum.GetName(typeof(GuestOsId), GuestOsId.windows9_64Guest), true) == 0
                )
            {
                return true;
            }

            //
            // レジストリ "EnableWaitForSysprepAllGuestOS" の値が0の時、Windows Vista/Longhorn系以外の処理をすり抜ける
            //
            if (RegistryUtility.TryGetDword(ENABLE_WAIT_SYSPREP_ALL_GUESTOS, 0) == 0)
            {
                return false;
            }


            // ゲストOSがWindows Vista/Longhorn系以外で、固定IPアドレスの場合、処理をすり抜ける
            if (isDHCP)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 仮想マシンに対してSysprep待ち制御を行います。
        /// </summary>
        /// <param name="vm">Sysprep待ち対象の仮想マシンオブジェクトを指定します。</param>
        /// <param name="isDHCP">IPアドレスの付与方法がDHCPアドレスである場合はtrueを指定します。</param>
        private void WaitForSysprep(VirtualMachine vm, bool isDHCP)
        {
            {
                // The waiting message is sent as a notification and also logged before polling
                // starts.
                string message = string.Format(Resource.SysprepWaitMessage, vm.Name);
                NotifyMessage(message);
                Trace.Log(message);
            }

            int loopCount = 0;
            // Sleep length in seconds comes through GetTimeout: SysprepWaitDHCP (default 60) for
            // DHCP or SysprepWaitFixedIP (default 20) otherwise, turned into milliseconds.
            int sleepTime = (isDHCP ? GetTimeout("SysprepWaitDHCP", 60) : GetTimeout("SysprepWaitFixedIP", 20)) * 1000;
            // Number of consecutive green-heartbeat polls that end the wait; 5 when nothing else
            // is set.
            int loopMax = GetSysprepWaitCount(5);

            do
            {
                // Checked before every sleep, so the loop throws TimeoutException once the
                // operation has no time left.
                if (TimeLeft == 0)
                {
                    throw new TimeoutException();
                }

                Thread.Sleep(sleepTime);
                vm.RefreshAll();

                // The loop ends early when the refreshed VM no longer needs waiting, for example
                // when its guest id no longer matches.
                if (!IsNeedToWaitForSysprep(vm, isDHCP))
                {
                    break;
                }
                else
                {
                    loopCount++;

                    // Heartbeatが緑以外の場合にカウントをリセット
                    if (vm.HeartbeatStatus != VimApi.ManagedEntityStatus.green)
                    {
                        // A heartbeat that is not green resets the count. For example, with
                        // 60-second sleeps and a count of 5, the loop ends only after five
                        // consecutive green polls, about five minutes of green heartbeats.
                        loopCount = 0;
                        Trace.Log(string.Format("Reset Counter because {0} Heartbeat is not green", vm.Name));
                    }
                    Trace.Log(string.Format("sysprep.exe {0} : {1}", vm.Name, loopCount));
                }

            } while (loopCount < loopMax);
        }

        /// <summary>
        /// VMのリンク構成かチェックし、リンク構成ならエラーを発生させます。
        /// </summary>
        protected void CheckTaltanorLinkedVM(Machine machine, VirtualMachine vm)
        {
            // Throws OperationException naming the VM when IsTaltanorLinkedVM returns true.
            if (IsTaltanorLinkedVM(machine, vm))
            {
                throw new OperationException(string.Format(Resource.TaltanorLinkedVM, vm.Name));
            }
        }

        /// <summary>
        /// VMのリンク構成かどうかを判定します。
        /// </summary>
        protected bool IsTaltanorLinkedVM(Machine machine, VirtualMachine vm)
        {
            // All conditions must hold: u2Experimental nonzero (default 0), the VM has a snapshot,
            // its disks are not all in one directory, and the machine has shared partitions. The
            // first failing condition returns false.
            if (RegistryUtility.TryGetDword("u2Experimental", 0) == 0)
            {
                return false;
            }
            if (vm.IsSnapshoted == false)
            {
                return false;
            }
            if (vm.IsDisksOneDirectory())
            {
                return false;
            }
            DiskPartition[] sharedPartitions = machine.GetSharedPartitions().ToArray();
            if (sharedPartitions.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// テンプレートのリンク構成かチェックし、リンク構成ならエラーを発生させます。
        /// </summary>
        protected void CheckTaltanorLinkedTemplate(Machine machine, VirtualMachine vm)
        {
            // Throws OperationException naming the VM when IsTaltanorLinkedSourceVM returns true.
            if (IsTaltanorLinkedSourceVM(machine, vm))
            {
                throw new OperationException(string.Format(Resource.TaltanorLinkedTemplate, vm.Name));
            }
        }

        /// <summary>
        /// 起点VMのリンク構成かどうかを判定します。
        /// </summary>
        protected bool IsTaltanorLinkedSourceVM(Machine machine, VirtualMachine vm)
        {
            // True only with u2Experimental nonzero, a snapshot present and all disks in one
            // directory; this last test is the opposite of the one in IsTaltanorLinkedVM.
            if (RegistryUtility.TryGetDword("u2Experimental", 0) == 0)
            {
                return false;
            }
            if (vm.IsSnapshoted == false)
            {
                return false;
            }
            if (vm.IsDisksOneDirectory() == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// VMを検索しますが、失敗したら指定した再試行時間だけスリープ後に再度検索を行います。
        /// </summary>
        protected VirtualMachine TryFindVirtualMachine(Connection conn, Machine machine)
        {
            // Only an OperationException leads to one retry after RetryFindMachineTimeSpan seconds
            // (default 5); a second failure is not caught.
            try
            {
                return FindVirtualMachine(conn, machine);
            }
            catch (OperationException)
            {
                int retrySleepTimeSpan = RegistryUtility.TryGetDword("RetryFindMachineTimeSpan", 5);
                Thread.Sleep(retrySleepTimeSpan * 1000);
                return FindVirtualMachine(conn, machine);
            }
        }
        #region Spec Build

        /// <summary>
        /// ゲストOSの設定生成に必要なモデルを作成します。
        /// </summary>
        /// <param name="machineProfile">適用する仮想マシン設定を指定します。</param>
        /// <param name="force">強制的なプロファイルリクエストの設定が行われている時trueを指定します</param>
        /// <returns>ビルドしたモデルを返します</returns>
        internal ConfigSpecBuilderModel[] CreateBuilderModelByMachineProfile(
            Machine targetMachine, Machine vmServerMachine, MachineProfile machineProfile, bool force)
        {
            // Builds one model per profile section present, in the order system, CPU, memory,
            // network, storage. With force, a None request is changed in place: CPU, memory and
            // NIC become UseTheSame. A specified disk becomes NOT_Use, the system disk UseTheSame,
            // and extended disks or optical drives Create. Because these changes are made on the
            // profile objects themselves, the caller's MachineProfile shows them afterwards.
            List<ConfigSpecBuilderModel> specBag = new List<ConfigSpecBuilderModel>();

            if (machineProfile == null)
            {
                return specBag.ToArray();
            }

            if (machineProfile.ComputerSystemProfile != null)
            {
                SystemConfigBuilderModel systemBuilderModel
                    = new SystemConfigBuilderModel(machineProfile.ComputerSystemProfile, new NotifyMessageMethod(this.NotifyMessage));
                specBag.Add(systemBuilderModel);
            }

            if (machineProfile.CpuProfile != null)
            {
                if (force && machineProfile.CpuProfile.Request.Equals(ProfileRequest.None))
                {
                    machineProfile.CpuProfile.Request = ProfileRequest.UseTheSame;
                }
                CpuConfigBuilderModel cpuBuilderModel
                    = new CpuConfigBuilderModel(machineProfile.CpuProfile, new NotifyMessageMethod(this.NotifyMessage));
                specBag.Add(cpuBuilderModel);
            }

            if (machineProfile.MemoryProfile != null)
            {
                if (force && machineProfile.MemoryProfile.Request.Equals(ProfileRequest.None))
                {
                    machineProfile.MemoryProfile.Request = ProfileRequest.UseTheSame;
                }
                MemoryConfigBuilderModel memoryBuilderModel
                    = new MemoryConfigBuilderModel(machineProfile.MemoryProfile, new NotifyMessageMethod(this.NotifyMessage));
                specBag.Add(memoryBuilderModel);
            }

            if (machineProfile.NetworkProfiles != null && machineProfile.NetworkProfiles.Count > 0)
            {
                // The new list copies only references, so the Request changes below reach the
                // profiles inside machineProfile.
                List<NetworkProfile> profile = new List<NetworkProfile>(machineProfile.NetworkProfiles);
                if (force)
                {
                    foreach (var p in profile)
                    {
                        if (p.Request.Equals(ProfileRequest.None))
                        {
                            p.Request = ProfileRequest.UseTheSame;
                        }
                    }
                }
                NetworkDeviceConfigBuilderModel networkBulderModel
                    = new NetworkDeviceConfigBuilderModel(profile.ToArray(), force, new NotifyMessageMethod(this.NotifyMessage));
                specBag.Add(networkBulderModel);
                // Kept on the instance for later network work on the same operation.
                this.NetworkProfileModel = networkBulderModel;
            }

            if (machineProfile.StorageProfiles != null && machineProfile.StorageProfiles.Count > 0)
            {
                List<StorageProfile> profile = new List<StorageProfile>(machineProfile.StorageProfiles);

                if (force)
                {
                    foreach (var p in profile)
                    {
                        if (p.Request.Equals(ProfileRequest.None))
                        {
                            // The disk kind tests run in this order, so a disk that is both
                            // specified and a system disk gets NOT_Use.
                            if (p.IsSpecifiedDisk())
                            {
                                p.Request = ProfileRequest.NOT_Use;
                            }
                            else if (p.IsSystemDisk())
                            {
                                p.Request = ProfileRequest.UseTheSame;
                            }
                            else if (p.IsExtendedDisk())
                            {
                                p.Request = ProfileRequest.Create;
                            }
                            else if(p.IsOpticalDrive())
                            {
                                p.Request = ProfileRequest.Create;
                            }
                        }
                    }
                }
                StorageDeviceConfigBuilderModel storageBuilderModel
                    = new StorageDeviceConfigBuilderModel(
                    targetMachine, vmServerMachine, profile.ToArray(), new NotifyMessageMethod(this.NotifyMessage));
                specBag.Add(storageBuilderModel);
                // Kept on the instance so MountVmwareTools can later find the tools profiles.
                this.SystemStorageProfleModel = storageBuilderModel;
            }

            return specBag.ToArray();
        }

        internal ConfigSpecBuilderSpec[] CreateBuilderSpecByMachineProfile(
            MachineProfile machineProfile
            , HostSystem targetHost
            , VirtualMachine targetVM
            , Datastore datastore
            , RecommendedReconfigOption reconfigOption
            , bool withoutSystemDisk)
        {
            // Uses the same section conditions and order as CreateBuilderModelByMachineProfile, so
            // for one profile both arrays have matching entries at each position.
            List<ConfigSpecBuilderSpec> specBag = new List<ConfigSpecBuilderSpec>();

            if (machineProfile == null)
            {
                return specBag.ToArray();
            }
            if (machineProfile.ComputerSystemProfile != null)
            {
                SystemConfigBuilderSpec systemBuilderSpec
                    = new SystemConfigBuilderSpec(new NotifyMessageMethod(this.NotifyMessage), targetHost, targetVM, reconfigOption);
                specBag.Add(systemBuilderSpec);
            }

            if (machineProfile.CpuProfile != null)
            {
                CpuConfigBuilderSpec cpuBuilderSpec =
                    new CpuConfigBuilderSpec(new NotifyMessageMethod(this.NotifyMessage), targetHost, targetVM, reconfigOption);
                // Custom cores per socket are read here and can throw for a value that is not a
                // number or is not positive.
                cpuBuilderSpec.CoresPerSocketInCustomProperty = this.GetCustomVcpuCoresPerSocket(machineProfile, targetVM);
                specBag.Add(cpuBuilderSpec);
            }

            if (machineProfile.MemoryProfile != null)
            {
                MemoryConfigBuilderSpec memoryBuilderSpec =
                    new MemoryConfigBuilderSpec(
                    new NotifyMessageMethod(this.NotifyMessage), targetHost, targetVM, reconfigOption);
                specBag.Add(memoryBuilderSpec);
            }

            if (machineProfile.NetworkProfiles != null && machineProfile.NetworkProfiles.Count > 0)
            {
                NetworkDeviceConfigBuilderSpec networkBuilderSpec =
                    new NetworkDeviceConfigBuilderSpec(new NotifyMessageMethod(this.NotifyMessage), targetHost, targetVM, reconfigOption);
                specBag.Add(networkBuilderSpec);
            }

            if (machineProfile.StorageProfiles != null && machineProfile.StorageProfiles.Count > 0)
            {
                StorageDeviceConfigBuilderSpec storageBuilderSpec =
                    new StorageDeviceConfigBuilderSpec(
                    new NotifyMessageMethod(this.NotifyMessage), targetHost, targetVM, datastore, reconfigOption, withoutSystemDisk);
                // Only "eager" makes the storage builder create eager-zeroed disks; "lazy" or no
                // property leaves this false.
                storageBuilderSpec.EagerZeroedInCustomProperty = this.GetCustomVdiskDeviceZeroed(machineProfile);
                specBag.Add(storageBuilderSpec);
            }
            return specBag.ToArray();

        }

        internal ConfigSpecBuilderSpec[] CreateBuilderSpecByMachineProfile(
            MachineProfile machineProfile
            , HostSystem targetHost
            , VirtualMachine targetVM
            , Datastore datastore
            , RecommendedReconfigOption reconfigOption)
        {
            // The default overload includes the system disk.
            return this.CreateBuilderSpecByMachineProfile(machineProfile, targetHost, targetVM, datastore, reconfigOption, false);

        }

        /// <summary>
        /// 仮想ディスクをインフレートします。
        /// </summary>
        /// <param name="builder">インフレートするファイルを保持するBuilderを指定します。</param>
        internal bool InflateVirtualDisk(VirtualMachineConfigSpecBuilder builder)
        {
            // Inflates the disks of each validated storage builder. Before each disk the operation
            // timeout is extended by InflateDiskTimeout (default 1800). A failure on one disk is
            // logged and the next disk is tried. The result is true when at least one inflate task
            // was started and waited for.
            bool result = false;

            foreach (var spec in builder.BuilderSpecs)
            {
                StorageDeviceConfigBuilderSpec storageSpec = spec as StorageDeviceConfigBuilderSpec;
                if (storageSpec != null && storageSpec.SuccessValidate)
                {
                    var conn = storageSpec.TargetVM.Conn;
                    var dc = Datacenter.GetParentDatacenter(storageSpec.TargetVM);

                    int dwordTimeOut = RegistryUtility.TryGetDword("InflateDiskTimeout", 1800);
                    foreach (var disk in storageSpec.InflateDisks)
                    {
                        this.ExtendTimeout(dwordTimeOut);
                        try
                        {
                            VirtualDiskManagerUtils helper = new VirtualDiskManagerUtils(new VirtualDiskManager(conn, conn.ServiceContent.virtualDiskManager));
                            Task task = helper.InflateVirtualDisk(disk, dc);
                            if (task != null)
                            {
                                this.WaitFor(task);
                                result = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.Log(ex.Message);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// VmwareToolsをマウントします。
        /// </summary>
        /// <param name="vm">マウントするVirtualMachineを指定します。</param>
        internal void MountVmwareTools(VirtualMachine vm)
        {
            // Acts once when at least one VMware Tools profile exists, since the loop body returns
            // on its first pass. The VM must then be powered on or OperationException is thrown;
            // with no profiles nothing happens.
            if (this.SystemStorageProfleModel == null) return;
            StorageProfile[] vmwareToolsProfile = this.SystemStorageProfleModel.GetAllVmwareToolsProfile();
            for (int i = 0; i < vmwareToolsProfile.Length; i++)
            {
                if (vm.PowerState != VirtualMachinePowerState.poweredOn)
                {
                    throw new OperationException(string.Format(Resource.PowerStatusNotOn, vm.Name));
                }
                vm.TryReMountToolsInstaller();
                return;
            }
        }
        #endregion

        /// <summary>
        /// Templateの設定に間違いがないか確認する。
        /// </summary>
        protected void ReregisterTemplate(VirtualMachine template, HostSystem srcHost, Manager vmsManager)
        {
            // Only real templates are handled. When the template now sits on a host other than
            // srcHost, and that host's CMDB manager differs from vmsManager, the template is
            // recorded again under that manager and a notice is sent. Every failure is logged and
            // swallowed.
            if (template == null) return;
            if (!template.Template) return;
            Trace.Log("called");

            try
            {
                template.RefreshAll();
                HostSystem vmFoundHost = new HostSystem(template.Conn, template.Host);
                // A null srcHost skips this shortcut and goes on to the manager comparison.
                if (srcHost != null && srcHost.MorEquals(vmFoundHost.Self))
                {
                    return;
                }

                Manager associateVmsManager = DbUtil.FindManagerByHostSystemUuid(vmFoundHost);
                // A null vmsManager also skips this shortcut, so the template is recorded under
                // the found host's manager.
                if (vmsManager != null && associateVmsManager.Identifier == vmsManager.Identifier)
                {
                    return;
                }

                VMwareTemplate sourceTemplate = VMwareTemplate.Convert(template);
                CmdbUtility.CreateTemplate(sourceTemplate.Model, null, associateVmsManager, new NotifyMessageDelegate(this.NotifyMessage));

                string message = string.Format(Resource.ReregisterTemplateSuccess, template.Name, associateVmsManager.HostName);
                Trace.Log(message);
                NotifyMessage(message);
            }
            catch (Exception e)
            {
                Trace.Log("Not found manager by " + template.Name);
                Trace.Log(e.Message);
            }
        }

        protected void CheckRdm(VirtualMachine vm)
        {
            // CheckRdmDisk defaults to 1; any other value turns the check off. With it on, the
            // first disk whose type has the rdm flag throws OperationException naming the VM.
            if (RegistryUtility.TryGetDword("CheckRdmDisk", 1) != 1) return;

            var disks = vm.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
            foreach (var disk in disks)
            {
                // The type is a flag set, so a disk is caught whenever the rdm bit is present
                // alongside other bits.
                if ((VirtualDiskObject.GetDiskType(disk) & DiskType.rdm) == DiskType.rdm)
                {
                    throw new OperationException(string.Format(Resource.NotSupportedByRDM, vm.Name));
                }
            }
        }

        protected bool UnmountAllIso(VirtualMachine vm)
        {
            // A null VM or a template returns false without touching devices.
            if (vm == null) return false;
            if (vm.Template) return false;

            var list = new List<VirtualCdrom>();
            foreach (var cdrom in vm.GetVirtualDevicesWithoutSnapshot<VirtualCdrom>())
            {
                var file = VirtualCdromObject.GetDeviceFileName(cdrom);
                // Only CD-ROM drives with a file name set count as mounted ISOs; the rest are left
                // alone.
                if (!string.IsNullOrEmpty(file))
                {
                    list.Add(cdrom);
                }
            }
            if (list.Count == 0) return false;

            // All mounted ISOs are unmounted in one task, then the VM is refreshed so callers see
            // the new device state; true means something was unmounted.
            var task = vm.UnmountIso(list.ToArray());
            WaitFor(task);
            vm.RefreshAll();

            return true;
        }

        protected bool UnmountUnSharedIso(VirtualMachine vm, HostSystem host)
        {
            if (vm == null || host == null) return false;
            if (vm.Template) return false;

            var list = new List<VirtualCdrom>();
            foreach (var cdrom in vm.GetVirtualDevicesWithoutSnapshot<VirtualCdrom>())
            {
                var file = VirtualCdromObject.GetDeviceFileName(cdrom);
                if (!string.IsNullOrEmpty(file))
                {
                    // A drive whose datastore cannot be resolved is skipped and keeps its ISO.
                    Datastore ds = VirtualCdromObject.GetDatastore(vm.Conn, cdrom);
                    if (ds != null)
                    {
                        ds.RefreshAll();
                        // Only ISOs on datastores the given host cannot see are unmounted, so ISOs
                        // the host shares stay mounted.
                        if (!host.HasDatastore(ds))
                        {
                            list.Add(cdrom);
                        }
                    }
                }
            }
            if (list.Count == 0) return false;

            var task = vm.UnmountIso(list.ToArray());
            WaitFor(task);
            vm.RefreshAll();

            return true;
        }

        protected void DeleteDatastoreFile(Dictionary<DiskPartition, DatastoreFile> deletedFile)
        {
            // Each partition deletes its own file in turn; an exception stops the loop and leaves
            // the remaining files in place.
            foreach (var targetFile in deletedFile)
            {
                targetFile.Key.DeleteDatastoreFile(targetFile.Value);
            }
        }
    }
}
