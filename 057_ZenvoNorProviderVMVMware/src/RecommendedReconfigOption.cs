/*
 * Combines a guest OS descriptor with a virtual hardware option to answer what a VM
 * reconfiguration may use: CPU and memory limits, controller and NIC types, device counts, hot add
 * and remove, disk growth and firmware. Plain limits come straight from the descriptor. Device
 * questions go through the FindVirtualDeviceOption overloads, which filter
 * hardwareOption.virtualDeviceOption by option class and by either a controller type or a type
 * name. Callers then read the first match only. The constructor reads the host's CPU thread count
 * once, and that count later caps SupportedMaxCPUs.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class RecommendedReconfigOption
    {
        private VimApi.GuestOsDescriptor    descriptor;
        private VimApi.VirtualHardwareOption hardwareOption;
        private ZenvoNor.Provider.VM.VMware.HostSystem host;
        /// <summary>
        /// Cached in the constructor; it stays 0 when no host is given, and 0 means no host cap.
        /// </summary>
        private short numHostCpuThreads;

        public string Id
        {
            get { return this.descriptor.id; }
        }

        public string FullName
        {
            get { return this.descriptor.fullName; }
        }

        public int SupportedMaxCPUs
        {
            get
            {
                // The host thread count caps the guest limit only when it is known and not larger;
                // for example, host 8 with descriptor 128 gives 8, and host 256 with descriptor
                // 128 gives 128.
                if ((numHostCpuThreads != 0) && (numHostCpuThreads <= this.descriptor.supportedMaxCPUs))
                {
                    return this.numHostCpuThreads;
                }
                else
                {
                    return this.descriptor.supportedMaxCPUs;
                }
            }
        }

        public int SupportedMaxCpuCores
        {
            // Values below 1 are treated as unlimited and returned as Int32.MaxValue;
            // SupportedMaxCpuSockets does the same.
            get { return this.descriptor.numSupportedCoresPerSocket < 1 ? Int32.MaxValue : this.descriptor.numSupportedCoresPerSocket; }
        }

        public int SupportedMaxCpuSockets
        {
            get { return this.descriptor.numSupportedPhysicalSockets < 1 ? Int32.MaxValue : this.descriptor.numSupportedPhysicalSockets; }
        }

        public int[] SupportedNumCPU
        {
            // VirtualMachine で変更可能な CPU 数を算出する。
            get
            {
                // Copies the hardware CPU counts into a new list so that RemoveAll does not touch
                // hardwareOption.numCPU; for example, {1,2,4,8,16} with a cap of 8 gives
                // {1,2,4,8}.
                var supportedNumCpus = new List<int>(this.SupportedHwLimitNumCPU);
                supportedNumCpus.RemoveAll(target => target > this.SupportedMaxCPUs);
                return supportedNumCpus.ToArray();
            }
        }

        public int[] SupportedHwLimitNumCPU
        {
            // ハードウェアの制限とするCPU数を算出する。
            get { return this.hardwareOption.numCPU; }
        }

        public bool SupportedCpuHotAdd
        {
            get { return this.descriptor.supportsCpuHotAdd; }
        }

        public bool SupportedCpuHotRemove
        {
            get { return this.descriptor.supportsCpuHotRemove; }
        }

        public long RecommendedMemMB
        {
            get { return this.descriptor.recommendedMemMB; }
        }

        public long SupportedMaxMemMB
        {
            get { return this.descriptor.supportedMaxMemMB; }
        }

        public long SupportedMinMemMB
        {
            get { return this.descriptor.supportedMinMemMB; }
        }

        public long SupportedMaxHwLimitMemMB
        {
            get
            {
                // Upper bound of the hardware memory range, independent of the guest OS limit in
                // SupportedMaxMemMB.
                VimApi.LongOption memSize = this.hardwareOption.memoryMB;
                return memSize.max;
            }
        }

        public long SupportedMinHwLimitMemMB
        {
            get
            {
                VimApi.LongOption memSize = this.hardwareOption.memoryMB;
                return memSize.min;
            }
        }

        public bool SupportedMemoryHotAdd
        {
            get { return this.descriptor.supportsMemoryHotAdd; }
        }

        public long RecommendedDiskSizeMB
        {
            get { return this.descriptor.recommendedDiskSizeMB; }
        }

        public int SupportedNumDisks
        {
            get { return this.descriptor.supportedNumDisks; }
        }

        public Type RecommendedDiskController
        {
            // The descriptor holds controller names as strings, and GetDeviceType turns them into
            // types constrained to VirtualController.
            get { return this.descriptor.recommendedDiskController.GetDeviceType<VimApi.VirtualController>(); }
        }

        public Type RecommendedSCSIController
        {
            get { return this.descriptor.recommendedSCSIController.GetDeviceType<VimApi.VirtualSCSIController>(); }
        }

        public Type RecommendedSATAController
        {
            // Picks the first supported disk controller type that is or derives from
            // VirtualSATAController, or null when there is none.
            get { return this.SupportedDiskControllers.FirstOrDefault(t => t.EqualsOrIsSubclassOf<VimApi.VirtualSATAController>()); }
        }

        public Type[] SupportedDiskControllers
        {
            get
            {
                if (this.descriptor.supportedDiskControllerList == null)
                {
                    return new Type[0];
                }

                // Names that do not resolve to a type are dropped, so the result can be shorter
                // than the descriptor's list.
                return this.descriptor.supportedDiskControllerList
                    .Select(n => n.GetDeviceType<VimApi.VirtualController>())
                    .Where(t => t.IsNotNull()).ToArray();
            }
        }

        public int SupportedMaxHwLimitNumNic
        {
            get
            {
                // Only the first PCI controller option is read; the result is 0 when there is no
                // such option or when it has no numEthernetCards.
                var pciCtrlOptions = this.FindVirtualDeviceOption<VimApi.VirtualPCIControllerOption>();

                if (pciCtrlOptions.Length == 0)
                {
                    return 0;
                }

                VimApi.IntOption ethernetCardsOption = pciCtrlOptions[0].numEthernetCards;

                if (ethernetCardsOption == null)
                {
                    return 0;
                }
                else
                {
                    return ethernetCardsOption.max;
                }
            }
        }

        public Type RecommendedEthernetCard
        {
            get { return this.descriptor.recommendedEthernetCard.GetDeviceType<VimApi.VirtualEthernetCard>(); }
        }

        public Type[] SupportedEthernetCard
        {
            get
            {
                if (this.descriptor.supportedEthernetCard == null)
                {
                    return new Type[0];
                }

                // IsSubclassOf excludes VirtualEthernetCard itself, so only concrete card types
                // remain.
                return this.descriptor.supportedEthernetCard
                                      .Select(n => n.GetDeviceType<VimApi.VirtualEthernetCard>())
                                      .Where(t => t != null)
                                      .Where(t => t.IsSubclassOf(typeof(VimApi.VirtualEthernetCard))).ToArray();
            }
        }

        public Type RecommendedCdromController
        {
            get
            {
                // Falls back to the IDE controller when the descriptor's recommended CD-ROM
                // controller does not resolve to a type.
                Type ctrlType = this.descriptor.recommendedCdromController.GetDeviceType<VimApi.VirtualController>();
                if (ctrlType != null)
                {
                    return ctrlType;
                }
                else
                {
                    return typeof(VimApi.VirtualIDEController);
                }
            }
        }

        /// <summary>
        /// All three overloads funnel into the Type overload, and -1 means the limit is unknown.
        /// </summary>
        public int SupportedMaxDeviceNum<T>() where T : VimApi.VirtualController
        {
            return this.SupportedMaxDeviceNum(typeof (T));
        }

        public int SupportedMaxDeviceNum(VimApi.VirtualController ctrl)
        {
            if (ctrl.IsNull())
            {
                return -1;
            }

            return this.SupportedMaxDeviceNum(ctrl.GetType());
        }

        public int SupportedMaxDeviceNum(Type type)
        {
            if (type.IsNull())
            {
                return -1;
            }

            // Options are matched by comparing type.Name with the option's type string, so the
            // class name must equal that string exactly.
            var options = this.FindVirtualDeviceOption<VimApi.VirtualControllerOption>(type.Name);

            if (options.Length == 0)
            {
                return -1;
            }

            if (options[0].devices == null)
            {
                return -1;
            }

            int devices = options[0].devices.max;

            // SCSI controllers, including subclasses, report one more than the option's devices
            // max; for example, a max of 15 returns 16, while other controllers return the max as
            // is.
            if (type.EqualsOrIsSubclassOf<VimApi.VirtualSCSIController>())
            {
                return devices + 1;
            }
            else
            {
                return devices;
            }
        }

        public Type[] SupportedDevices<T>() where T : VimApi.VirtualController
        {
            return this.SupportedDevices(typeof(T));
        }

        public Type[] SupportedDevices(VimApi.VirtualController ctrl)
        {
            if (ctrl.IsNull())
            {
                return Enumerable.Empty<Type>().ToArray();
            }

            return this.SupportedDevices(ctrl.GetType());
        }

        public Type[] SupportedDevices(Type type)
        {
            if (type.IsNull())
            {
                return Enumerable.Empty<Type>().ToArray();
            }

            var options = this.FindVirtualDeviceOption<VimApi.VirtualControllerOption>(type.Name);

            if (options.Length == 0)
            {
                return Enumerable.Empty<Type>().ToArray();
            }

            if (options[0].supportedDevice == null)
            {
                return Enumerable.Empty<Type>().ToArray();
            }

            // Supported device names are resolved through GetType, and names that do not resolve
            // are dropped.
            return options[0].supportedDevice.Select(s => s.GetType<VimApi.VirtualDeviceOption>())
                                             .Where(t => t.IsNotNull()).ToArray();
        }

        public bool SupportedHotAdd<T>(VimApi.VirtualController parent = null)
            where T : VimApi.VirtualDeviceOption
        {
            // A null parent becomes a null Type, which IsMatch accepts for every option, so the
            // first option of type T decides.
            Type parentType = parent.IsNotNull() ? parent.GetType() : null;
            return SupportedHotAdd<T>(parentType);
        }

        /// <summary>
        /// Hot add is read from plugAndPlay on the first matching option, and the result is false
        /// when no option matches.
        /// </summary>
        public bool SupportedHotAdd<T>(Type parent)
            where T : VimApi.VirtualDeviceOption
        {
            T[] options = this.FindVirtualDeviceOption<T>(parent);

            if (options.Length == 0)
            {
                return false;
            }

            return options[0].plugAndPlay;
        }

        public bool SupportedHotRemove<T>(VimApi.VirtualController parent = null)
            where T : VimApi.VirtualDeviceOption
        {
            // The parent is typed as VirtualController, so this binds to that
            // FindVirtualDeviceOption overload; the result is false when no option matches.
            T[] options = this.FindVirtualDeviceOption<T>(parent);

            if (options.Length == 0)
            {
                return false;
            }

            return options[0].hotRemoveSupported;
        }

        public bool SupportedGrowable(VimApi.VirtualController parent)
        {
            if (parent == null)
            {
                return false;
            }

            // Collects flat ver2 disk backing options from disk options whose controller matches
            // parent, and only the first one's growable flag counts.
            var backingOptions
                = this.FindVirtualDeviceBackingOption<VimApi.VirtualDiskOption, VimApi.VirtualDiskFlatVer2BackingOption>(parent);

            if (backingOptions.Length == 0)
            {
                return false;
            }

            return backingOptions[0].growable;
        }

        public bool SupportedHotGrowable(VimApi.VirtualController parent)
        {
            if (parent == null)
            {
                return false;
            }

            // Same lookup as SupportedGrowable, but this reads hotGrowable.
            var backingOptions
                = this.FindVirtualDeviceBackingOption<VimApi.VirtualDiskOption, VimApi.VirtualDiskFlatVer2BackingOption>(parent);

            if (backingOptions.Length == 0)
            {
                return false;
            }

            return backingOptions[0].hotGrowable;
        }

        /// <summary>
        /// Order of choice: the descriptor's non-empty recommended firmware, then the first
        /// supported firmware, then the bios name.
        /// </summary>
        public string RecommendedFirmware
        {
            get
            {
                // Zero Config 仕様では IVersionedFirmware による recomendedFirmware の決定はしない。

                if (!string.IsNullOrEmpty(this.descriptor.recommendedFirmware))
                {
                    return this.descriptor.recommendedFirmware;
                }

                if (this.SupportedFirmware.Length != 0)
                {
                    return this.SupportedFirmware[0];
                }

                return VMwareEnum.ToString(GuestOsDescriptorFirmwareType.bios);
            }
        }

        public string[] SupportedFirmware
        {
            get
            {
                // Zero Config 仕様では supportedFirmware は変更しない。（参照のみ）

                if (this.descriptor.supportedFirmware == null)
                {
                    return new string[0];
                }

                // The descriptor's own array is returned, not a copy.
                return this.descriptor.supportedFirmware;
            }
        }

        public RecommendedReconfigOption(VimApi.GuestOsDescriptor descriptor,
                                         VimApi.VirtualHardwareOption hardwareOption,
                                         ZenvoNor.Provider.VM.VMware.HostSystem host)
        {
            this.descriptor     = descriptor;
            this.hardwareOption = hardwareOption;
            this.host           = host;

            // GuestOsDescriptor        の有効な host は、おそらく unmanaged であるが、未検証である。
            // VirtualHardwareOption    の有効な host は、おそらく managed であるが、未検証である。
            // このため、GuestOsDescriptor と VirtualHardwareOption は、異なる host が指定されている可能性がある。
            // 的確な情報を得るために managed の host を指定しておく。

            if (this.host != null)
            {
                // The summary is refreshed once here, so later host changes do not reach
                // SupportedMaxCPUs.
                this.host.RefreshHardwareSummary();
                this.numHostCpuThreads = this.host.HardwareSummary.numCpuThreads;
            }
        }

        public T[] FindVirtualDeviceOption<T>(VimApi.VirtualController parent = null)
            where T : VimApi.VirtualDeviceOption
        {
            Type parentType = parent.IsNotNull() ? parent.GetType() : null;
            return this.FindVirtualDeviceOption<T>(parentType);
        }

        public T[] FindVirtualDeviceOption<T>(Type parent)
            where T : VimApi.VirtualDeviceOption
        {
            // A missing hardware option or device option list gives an empty array instead of
            // throwing.
            if (this.hardwareOption.IsNull() || this.hardwareOption.virtualDeviceOption.IsNull())
            {
                return Enumerable.Empty<T>().ToArray();
            }

            // OfType filters by option class and IsMatch filters by controller, and the order of
            // virtualDeviceOption is kept, which callers rely on when they read element 0.
            return this.hardwareOption.virtualDeviceOption.OfType<T>().Where(o => IsMatch(o, parent)).ToArray();
        }

        public T[] FindVirtualDeviceOption<T>(string typeName)
            where T : VimApi.VirtualDeviceOption
        {
            if (this.hardwareOption.IsNull() || this.hardwareOption.virtualDeviceOption.IsNull())
            {
                return Enumerable.Empty<T>().ToArray();
            }

            // string.Compare here is case-sensitive, so names that differ only in case do not
            // match.
            return this.hardwareOption.virtualDeviceOption.OfType<T>().Where(o => string.Compare(o.type, typeName) == 0).ToArray();
        }

        public K[] FindVirtualDeviceBackingOption<T, K>(VimApi.VirtualController parent)
            where T : VimApi.VirtualDeviceOption
            where K : VimApi.VirtualDeviceBackingOption
        {
            // Flattens the backing options of every matching device option, then drops null
            // entries and backings not of type K.
            return this.FindVirtualDeviceOption<T>(parent).SelectMany(d => d.backingOption.OrEmpty())
                                                          .Where(b => b.IsNotNull()).OfType<K>().ToArray();
        }

        /// <summary>
        /// A null parent matches every option, and an option without a controllerType never matches
        /// a specific parent. Otherwise parent must equal or derive from the option's controller
        /// type; for example, a ParaVirtualSCSIController parent matches an option whose controller
        /// type resolves to VirtualSCSIController.
        /// </summary>
        public static bool IsMatch<T>(T option, Type parent)
            where T : VimApi.VirtualDeviceOption
        {
            if (parent == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(option.controllerType))
            {
                return false;
            }

            var type = option.controllerType.GetDeviceType<VimApi.VirtualController>();
            return parent.EqualsOrIsSubclassOf(type);
        }

        public bool VnicHotRemovable(VimApi.VirtualEthernetCard nic)
        {
            // Each NIC class is checked against its own option class, and a NIC of any class not
            // listed yields false.
            return (nic is VimApi.VirtualE1000 && this.SupportedHotRemove<VimApi.VirtualE1000Option>(null)) ||
                   (nic is VimApi.VirtualE1000e && this.SupportedHotRemove<VimApi.VirtualE1000eOption>(null)) ||
                   (nic is VimApi.VirtualPCNet32 && this.SupportedHotRemove<VimApi.VirtualPCNet32Option>(null)) ||
                   (nic is VimApi.VirtualSriovEthernetCard && this.SupportedHotRemove<VimApi.VirtualSriovEthernetCardOption>(null)) ||
                   (nic is VimApi.VirtualVmxnet && this.SupportedHotRemove<VimApi.VirtualVmxnetOption>(null)) ||
                   (nic is VimApi.VirtualVmxnet2 && this.SupportedHotRemove<VimApi.VirtualVmxnet2Option>(null)) ||
                   (nic is VimApi.VirtualVmxnet3 && this.SupportedHotRemove<VimApi.VirtualVmxnet3Option>(null));
        }

        public bool VnicHotAddable(VimApi.VirtualEthernetCard nic)
        {
            // Same pairing as VnicHotRemovable, but this checks hot add with no controller filter.
            return (nic is VimApi.VirtualE1000 && this.SupportedHotAdd<VimApi.VirtualE1000Option>()) ||
                   (nic is VimApi.VirtualE1000e && this.SupportedHotAdd<VimApi.VirtualE1000eOption>()) ||
                   (nic is VimApi.VirtualPCNet32 && this.SupportedHotAdd<VimApi.VirtualPCNet32Option>()) ||
                   (nic is VimApi.VirtualSriovEthernetCard && this.SupportedHotAdd<VimApi.VirtualSriovEthernetCardOption>()) ||
                   (nic is VimApi.VirtualVmxnet && this.SupportedHotAdd<VimApi.VirtualVmxnetOption>()) ||
                   (nic is VimApi.VirtualVmxnet2 && this.SupportedHotAdd<VimApi.VirtualVmxnet2Option>()) ||
                   (nic is VimApi.VirtualVmxnet3 && this.SupportedHotAdd<VimApi.VirtualVmxnet3Option>());
        }

        public bool VctrlHotRemovable(VimApi.VirtualSCSIController ctrl)
        {
            // Only the four listed SCSI controller classes can yield true, each through its own
            // option class.
            return (ctrl is VimApi.VirtualBusLogicController && this.SupportedHotRemove<VimApi.VirtualBusLogicControllerOption>(null)) ||
                   (ctrl is VimApi.VirtualLsiLogicController && this.SupportedHotRemove<VimApi.VirtualLsiLogicControllerOption>(null)) ||
                   (ctrl is VimApi.VirtualLsiLogicSASController && this.SupportedHotRemove<VimApi.VirtualLsiLogicSASControllerOption>(null)) ||
                   (ctrl is VimApi.ParaVirtualSCSIController && this.SupportedHotRemove<VimApi.ParaVirtualSCSIControllerOption>(null));
        }

        public bool VctrlHotAddable(VimApi.VirtualSCSIController ctrl)
        {
            // Mirror of VctrlHotRemovable for hot add.
            return (ctrl is VimApi.VirtualBusLogicController && this.SupportedHotAdd<VimApi.VirtualBusLogicControllerOption>()) ||
                   (ctrl is VimApi.VirtualLsiLogicController && this.SupportedHotAdd<VimApi.VirtualLsiLogicControllerOption>()) ||
                   (ctrl is VimApi.VirtualLsiLogicSASController && this.SupportedHotAdd<VimApi.VirtualLsiLogicSASControllerOption>()) ||
                   (ctrl is VimApi.ParaVirtualSCSIController && this.SupportedHotAdd<VimApi.ParaVirtualSCSIControllerOption>());
        }
    }
}
