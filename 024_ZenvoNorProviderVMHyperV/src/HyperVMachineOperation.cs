/*
 * Shared base for Hyper-V operations on a single virtual machine, built on the manager-level
 * operation. It adds duplicate checks, disk and drive placement, network connection, disk file
 * handling and custom-property application. Several helpers do not change the VM: they serialize
 * default WMI resources as CIM DTD 2.0 text into lists the caller owns. Others add resources at
 * once through AddResource and pass the returned status to WaitForJobCompleted. Scope flags
 * (IsLaterWS2012, IsLaterWS2012R2, IsLaterWS2016) choose between older and newer WMI subtypes and
 * property names throughout. SetCustomPropertys records accepted properties in
 * savedCustomPropertys and skipped ones in the warning fields, so UpdateDBCustomPropertys has
 * something to write only after SetCustomPropertys has run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Management;
using System.Threading;
using System.Text.RegularExpressions;
using System.Diagnostics;

using ZenvoNor.Model;
using DataConverter = ZenvoNor.Model.DataConverter;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// It is a abstract clas that is HyperVMachineOperation
    /// </summary>
    public abstract class HyperVMachineOperation : HyperVManagerOperation
    {
        /// <summary>
        /// Paired with the string fields below: CombineNotifyMsg raises one of these flags and
        /// appends the property name to its matching list, and the end of SetCustomPropertys emits
        /// one warning per raised flag. Nothing in this class clears them, so names accumulate for
        /// the lifetime of the instance.
        /// </summary>
        private bool isNeedPowerOff;
        private bool isNeedG1;
        private bool isNeedVMSSupport;
        private bool isValueIncorrect;
        private string needPowerOffItems = "";
        private string needG1Items = "";
        private string needVMSSupportItems = "";
        private string valueIncorrectItems = "";
        /// <summary>
        /// Target machine; null when a machine-less constructor was used, which is why
        /// UpdateDBCustomPropertys then looks the record up by UUID and CheckvNICDeviceProtected
        /// skips its replica check.
        /// </summary>
        private Machine machine;
        /// <summary>
        /// Custom properties accepted while applying settings; UpdateDBCustomPropertys stamps each
        /// with the machine identifier and SystemData type before writing them. Entries are only
        /// appended in this class, never removed.
        /// </summary>
        internal List<CustomProperty> savedCustomPropertys = new List<CustomProperty>();
        /// <summary>
        /// Cache of the VM's network adapter setting objects, filled on the first GetvNICByIndex
        /// call and reused afterwards, so NICs added to the VM later are not seen by this instance.
        /// </summary>
        private List<ManagementObject> nicList;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machine"></param>
        protected HyperVMachineOperation(Manager manager, Machine machine, int timeout)
            : base(manager, timeout)
        {
            // The timeout goes to the base; the stored machine is what the single-argument
            // SearchVM overloads, IsVM and the replica check in CheckvNICDeviceProtected work
            // from.
            this.machine = machine;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machine"></param>
        protected HyperVMachineOperation(Manager manager, Machine machine)
            : base(manager)
        {
            this.machine = machine;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected HyperVMachineOperation(Manager manager, int timeout)
            : base(manager, timeout)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected HyperVMachineOperation(Manager manager)
            : base(manager)
        {
        }
        #endregion

        /// <summary>
        /// To get the tracking machine
        /// </summary>
        public Machine Machine
        {
            get { return machine; }
        }

        /// <summary>
        /// Will Machine to be polled.
        /// </summary>
        /// <returns></returns>
        protected bool IsVM()
        {
            return HyperVOperation.IsVM(Machine);
        }

        /// <summary>
        /// Will Machine to be checked.
        /// </summary>    
        protected void CheckVM()
        {
            // Guard for VM-only work: when HyperVOperation.IsVM rejects the stored machine it
            // stops with NotSupportedException instead of letting later WMI calls run against the
            // wrong kind of record.
            if (!IsVM())
            {
                throw new NotSupportedException(Resources.MSG_HOST_IS_NOT_SUPPORT);
            }
        }
        internal void WaitForMethodCompleted(WMIAsyncHelper helper)
        {
            // Waits for an asynchronous WMI method by handing its helper to a HyperVWatcher
            // bounded by TimeLeft, the time still remaining in this operation's budget, not a
            // fresh timeout.
            OperationWaitByWatcher(new HyperVWatcher(helper, this.Manager, this.TimeLeft));
        }
        #region SearchVM
        /// <summary>
        /// Will VM to be founded.
        /// </summary>
        /// <returns></returns>
        internal HyperVVM SearchVM(RequiredVMInfo r)
        {
            // Both overloads search for the stored machine; the second passes force through
            // unchanged to the shared SearchVM.
            return SearchVM(machine, r);
        }

        internal HyperVVM SearchVM(RequiredVMInfo r, bool force)
        {
            return SearchVM(machine, r, force);
        }
        #endregion

        internal void CheckDuplicateUUID(Guid newuuid)
        {
            // Compares the new UUID with every machine the manager's database returns, not only
            // VMs, and throws AddressConflictException on the first equal one; an empty list or no
            // match returns normally.
            List<Machine> machines = DaoUtility.GetMachines(this.Manager);
            foreach (Machine m in machines)
            {
                if (m.Uuid == newuuid)
                {
                    throw new AddressConflictException(string.Format(Resources.MSG_DUPLICATE_UUID, newuuid));
                }
            }
        }

        internal void CheckDuplicateMAC(HyperVVM vm)
        {
            // Detects MAC clashes in two stages. First the VM is powered on and then off; each
            // step must yield a job and its status is waited on. A failure during this cycle can
            // be turned into a MAC-duplicate error. Then every emulated and synthetic NIC address
            // is compared against all dynamic MAC addresses in the VM's scope.
            uint sts;
            try
            {
                sts = vm.PowerOn(out job);
                // Power calls report completion through a job; a null job leaves nothing to wait
                // on, so it is treated as an error.
                if (job == null)
                {
                    throw new OperationException(Resources.MSG_JOB_NULL);
                }

                WaitForJobCompleted(sts);
                sts = vm.PowerOff(out job);
                if (job == null)
                {
                    throw new OperationException(Resources.MSG_JOB_NULL);
                }

                WaitForJobCompleted(sts);
            }
            catch (OperationException e)
            {
                // When the failure text contains this error code, the NIC info is refreshed, and
                // an unassigned emulated or synthetic NIC turns the error into a MAC-duplicate
                // message naming the VM; in every other case the caught exception is thrown again.
                if (e.Message.IndexOf("0x800701E7") > 0)
                {
                    vm.UpdateNICInfo();
                    if (vm.IsUnassignedEmulatedNIC || vm.IsUnassignedSyntheticNIC)
                    {
                        throw new OperationException(string.Format(Resources.MSG_MAC_DUPLICATE, vm.ElementName));
                    }
                }
                throw e;
            }

            // The address list is read only after the power cycle, and the VM's NIC info is
            // refreshed as well, so the comparison uses addresses in effect after the VM has
            // started once.
            List<string> macList = vm.Scope.GetAllDynamicMACAddressInScope();
            vm.UpdateNICInfo();
            foreach (EmulatedNIC item in vm.EmulatedNICList)
            {
                Debug.Log("Check MAC address({0}) on vm({1}).", item.address, vm.ElementName);
                // Colons are stripped, so "AA:BB:CC:DD:EE:FF" becomes "AABBCCDDEEFF" to match the
                // scope list format; the comparison that follows is exact and case-sensitive.
                CheckSameMACAddress(vm.ElementName, item.address.Replace(":", ""), macList);
            }
            foreach (SyntheticNIC item in vm.SyntheticNICList)
            {
                Debug.Log("Check MAC address({0}) on vm({1}).", item.address, vm.ElementName);
                CheckSameMACAddress(vm.ElementName, item.address.Replace(":", ""), macList);
            }
        }
        private void CheckSameMACAddress(string vmElementName, string macAddress, List<string> macList)
        {
            // An empty VM name is only logged; the check still runs and any error message carries
            // the empty name.
            if (string.IsNullOrEmpty(vmElementName))
            {
                Debug.Log("Virtual Switch ElementName is null or empty.");
            }

            // An empty NIC address or an empty scope list leaves nothing to compare, so no
            // conflict is raised.
            if (string.IsNullOrEmpty(macAddress))
            {
                return;
            }

            if (macList.Count == 0)
            {
                return;
            }

            // More than one match is required because one occurrence can be this NIC's own entry
            // in the scope-wide list; two or more means another NIC holds the same address.
            if (macList.FindAll(delegate(string mac) { return mac.Equals(macAddress); }).Count > 1)
            {
                throw new AddressConflictException(string.Format(Resources.MSG_MAC_DUPLICATE, vmElementName));
            }
        }

        /// <summary>
        /// Convenience overload that discards the clashing machine; like the full form it either
        /// returns false or throws.
        /// </summary>
        internal virtual bool CheckDuplicateVmNameWithLock(HyperVScope TargetScope, string NewName)
        {
            Machine duplicMachine = null;
            return CheckDuplicateVmNameWithLock(TargetScope, NewName, out duplicMachine);
        }

        internal bool CheckDuplicateVmNameWithLock(HyperVScope TargetScope, string NewName, out Machine duplicMachine)
        {
            bool isExist = false;
            // The lock object is the cluster when the scope belongs to one, so name checks for all
            // nodes of a cluster serialize against each other within this process; a standalone
            // scope locks on itself. The lock covers only the database check.
            if (TargetScope.Cluster != null)
            {
                lock (TargetScope.Cluster)
                {
                    isExist = CheckDuplicateVmNameInCmdb(NewName, out duplicMachine);
                }
            }
            else
            {
                lock (TargetScope)
                {
                    isExist = CheckDuplicateVmNameInCmdb(NewName, out duplicMachine);
                }
            }

            // CheckDuplicateVmNameInCmdb throws on a match, so a caller that gets a normal return
            // always sees false here.
            return isExist;
        }

        internal bool CheckDuplicateVmNameInCmdb(string NewName, out Machine duplicaMachine)
        {
            // Scans every machine in the manager's database and considers only those
            // HyperVOperation.IsVM accepts. Names are compared with ordinal, case-sensitive
            // equality, so "web01" and "WEB01" do not clash.
            List<Machine> machines = DaoUtility.GetMachines(this.Manager);
            foreach (Machine m in machines)
            {
                if (HyperVOperation.IsVM(m))
                {
                    if (string.Equals(m.Name, NewName))
                    {
                        // The out value is written before the throw; out parameters are passed by
                        // reference, so a caller that catches DuplicateNameException can still
                        // read the clashing machine.
                        duplicaMachine = m;
                        string message = string.Format(Resources.MSG_DUPLICATE_VM_NAME, NewName);
                        throw new DuplicateNameException(message);
                    }
                }
            }
            duplicaMachine = null;
            return false;
        }

        internal virtual bool CheckDuplicateVMNameInActual(string NewName)
        {
            HyperVScope scopeExist = null;
            return CheckDuplicateVMNameInActual(NewName, out scopeExist);
        }

        internal bool CheckDuplicateVMNameInActual(string NewName, out HyperVScope scopeExist)
        {
            // Asks each host manager returned for this manager whether a VM with that ElementName
            // exists on the live host, complementing the database check above.
            List<ZenvoNor.Model.Manager> vmServers = DaoUtility.GetHostManagers(this.Manager);

            foreach (ZenvoNor.Model.Manager m in vmServers)
            {
                HyperVVM v = null;
                HyperVScope s = null;
                try
                {
                    s = HyperVOperation.GetScope(m);
                    v = s.GetVMByElementName(NewName);
                }
                catch (Exception e)
                {
                    Debug.Log("Get Server({0})'s VM list error:{1}", m.HostName, e.Message);
                    // A host whose scope or VM query fails is logged and skipped, so an
                    // unreachable host neither blocks the operation nor takes part in the check.
                    continue;
                }

                // On a hit the scope is exposed through the out parameter before
                // DuplicateNameException is thrown; reaching the end means no reachable host has
                // the name.
                if (v != null)
                {
                    scopeExist = s;
                    string message = string.Format(Resources.MSG_DUPLICATE_VM_NAME, NewName);
                    throw new DuplicateNameException(message);
                }
            }
            scopeExist = null;
            return false;
        }

        internal bool CheckGeneration2ByMachineProfile(MachineProfile machineProfile, HyperVScope scope, bool isClone, bool isModify, out CustomProperty DBproperty)
        {
            DBproperty = null;
            // Decides from the firmware custom property whether a new VM is generation 2. Without
            // the property, or when IsEnableFirmware refuses it, the answer is false; hosts before
            // WS2012R2 only get a warning. An accepted property is retagged as machine SystemData
            // and returned in DBproperty for storing, and its lowercased value selects BIOS
            // (false) or EFI (true).
            CustomProperty property = machineProfile.FindCustomProperty(HyperVConstant.CP_VM_HARDWARE_FIRMWARE);
            if (property != null)
            {
                if (!scope.IsLaterWS2012R2)
                {
                    NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VMS_GENERATION2_NOT_SUPPORTED);
                }
                else
                {
                    if (IsEnableFirmware(property, isClone, isModify))
                    {
                        property.TargetType = ElementType.Machine;
                        property.Type = CustomPropertyType.SystemData;
                        DBproperty = property;
                        // Any other value throws; DBproperty has already been set by then.
                        switch (property.Value.ToLower())
                        {
                            case HyperVConstant.CPPV_VM_HARDWARE_FIRMWARE_BIOS:
                                return false;
                            case HyperVConstant.CPPV_VM_HARDWARE_FIRMWARE_EFI:
                                return true;
                            default:
                                throw new OperationException(string.Format(Resources.MSG_VM_CUSTOM_PROPERTY_GENERATION2_INVALID, property.Value));
                        }
                    }
                }
            }
            return false;
        }

        internal bool IsEnableFirmware(CustomProperty property, bool isCloneVM, bool isModifyVM)
        {
            // Firmware is chosen only when a VM is created. A clone never applies it and raises an
            // info message. A modify does not apply it either, and raises the info message only
            // when the database has no stored value or the stored value differs.
            if (isCloneVM)
            {
                NotifyMessage(EventHistoryLevel.Info, Resources.MSG_VM_CUSTOM_PROPERTY_GENERATION2_MODIFY);
                return false;
            }
            if (isModifyVM)
            {
                CustomProperty DBProperty = DaoUtility.EnumCustomProperty(property);
                if (null == DBProperty)
                {
                    NotifyMessage(EventHistoryLevel.Info, Resources.MSG_VM_CUSTOM_PROPERTY_GENERATION2_MODIFY);
                }
                else
                {
                    // This comparison is ordinal and case-sensitive, so "EFI" against a stored
                    // "efi" still raises the message.
                    if (!DBProperty.Value.Equals(property.Value))
                    {
                        NotifyMessage(EventHistoryLevel.Info, Resources.MSG_VM_CUSTOM_PROPERTY_GENERATION2_MODIFY);
                    }
                }
                return false;
            }

            // Reached only when neither clone nor modify is set, which is the create case.
            return true;
        }

        internal List<string> MakeNICResourceList(HyperVScope scope, List<Parts> AddNicList)
        {
            // Builds one serialized emulated or synthetic Ethernet port per NetworkAdapter part,
            // in part order, for the caller to submit with the VM definition. Other part types are
            // ignored, and a missing default resource is skipped without notice, so the result can
            // be shorter than the adapter count.
            List<string> umeList = new List<string>();
            foreach (Parts p in AddNicList)
            {
                if (p.Type == PartsType.NetworkAdapter)
                {
                    // Adapters whose name begins with "Emulated" (case-sensitive) become emulated
                    // ports; every other adapter name becomes a synthetic port.
                    if (p.Name.StartsWith("Emulated"))
                    {
                        using (ManagementObject ume = scope.GetDefaultResource(scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_EMULATEDETHERNETPORT_HV : HyperVConstant.RESOURCESUBTYPE_EMULATEDETHERNETPORT))
                        {
                            if (ume != null)
                            {
                                umeList.Add(ume.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }
                    else
                    {
                        using (ManagementObject ume = scope.GetDefaultResource(scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_SYNTHETICETHERNETPORT_HV : HyperVConstant.RESOURCESUBTYPE_SYNTHETICETHERNETPORT))
                        {
                            if (ume != null)
                            {
                                // Each synthetic port gets a fresh identifier in "B" format, a
                                // GUID wrapped in braces, so ports built from the same default
                                // object never share one.
                                ume["VirtualSystemIdentifiers"] = new String[] { Guid.NewGuid().ToString("B") };
                                umeList.Add(ume.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }
                }
            }
            return umeList;
        }

        internal bool CheckBandControl(NetworkProfile net, TrafficShapingPolicy trafficPolicy, HyperVScope scope)
        {
            // Returns whether bandwidth settings should be applied for this network, and may
            // rewrite the policy. No policy means false. On hosts before WS2012 the result is
            // always false, with an info message only when a control other than None was
            // requested.
            if (trafficPolicy != null)
            {
                if (!scope.IsLaterWS2012)
                {
                    if (!trafficPolicy.BandControl.Equals(BandControlType.None))
                    {
                        Debug.Log("Bandwidth control is not supported before windows server 2012.");
                        NotifyMessage(EventHistoryLevel.Info, Resources.MSG_VMS_BANDWIDTH_NOT_SUPPORTED);
                    }
                    return false;
                }
                // Invalid defers to the detailed checks in AnalyseBandWidthRequest. None is
                // rewritten to Disabled on the caller's policy object and still returns true, as
                // does every other value.
                if (trafficPolicy.BandControl.Equals(BandControlType.Invalid))
                {
                    return AnalyseBandWidthRequest(net);
                }
                else if (trafficPolicy.BandControl.Equals(BandControlType.None))
                {
                    trafficPolicy.BandControl = BandControlType.Disabled;
                    Debug.Log("Bandcontrol is set from None to Disable.");
                }
                return true;
            }
            return false;
        }

        internal bool AnalyseBandWidthRequest(NetworkProfile network)
        {
            // Returns false at the first failing check, in this order: no outbound policy, a
            // backup network, a NIC whose name contains "Legacy" in any case, an average above the
            // peak, and an external network with no connected switch. The first two are only
            // logged; the others also notify the user.
            TrafficShapingPolicy outTS = HyperVUtility.GetOutTrafficShapingPolicy(network);
            if (outTS == null)
            {
                Debug.Log("The out TrafficShapingPolicy is not set.");
                return false;
            }
            if (network.Request.Equals(ProfileRequest.InternalNetworkBackup) || network.Request.Equals(ProfileRequest.ExternalNetworkBackup))
            {
                Debug.Log("{0} NIC,Bandwidth control is useless.", network.Request);
                return false;
            }
            if (!string.IsNullOrEmpty(network.Name) && network.Name.IndexOf("Legacy", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Warning.Log("Bandwidth control is not supported for Legacy Network Adapter.");
                NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_NOT_SUPPORTED_NIC_TYPE_FOR_BANDWIDTH_MANAGEMENT);
                return false;
            }

            // Equal average and peak pass. The message shows both divided by 1000, so 50000 and
            // 20000 appear as 50 and 20.
            if (outTS.AverageBandwidth > outTS.PeakBandwidth)
            {
                Warning.Log("Can not set Bandwidth, because limit is larger than burstlimit.");
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_VM_LIMIT_LARGER_THAN_BURSTLIMIT, (outTS.AverageBandwidth / 1000), (outTS.PeakBandwidth / 1000)));
                return false;
            }

            // Only External and ExternalDual requests need a connected device; internal networks
            // skip this check.
            if (network.Request.Equals(ProfileRequest.External) || network.Request.Equals(ProfileRequest.ExternalDual))
            {
                if (String.IsNullOrEmpty(network.ConnectedDevice))
                {
                    Warning.Log("Can not set Bandwidth, because Network Adapter:#{0} is not connected to a switch.", network.IndexId);
                    NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_NOT_CONNECTED_NIC_FOR_BANDWIDTH_MANAGEMENT, network.IndexId));
                    return false;
                }
            }

            return true;
        }

        internal bool IsSnapshotPowerOFF(HyperVVM vm, ManagementObject snapshot)
        {
            // Infers the power state captured in a snapshot from whether the host returns a
            // screenshot for it: an image means the VM was running, null means it was off.
            byte[] png = vm.Scope.GetSnapshotScreenShot(snapshot.Path);
            if (png != null)
            {
                return false;
            }
            return true;
        }

        internal string GetVHDPath(string OriginalPath)
        {
            // Follows the differencing chain from an AVHD up to the first path without the AVHD
            // suffix, so c.avhd with parent b.avhd with parent a.vhd returns a.vhd. A non-AVHD
            // input, or null, comes back unchanged. Queries use this operation's Scope, not a
            // VM's.
            string rpath = OriginalPath;
            while (rpath != null && HyperVWMIBase.IsAvhdSuffix(rpath))
            {
                // Missing disk info for any link stops the walk with an error naming that link.
                VHDInfo info = Scope.GetVirtualHardDiskInfo(rpath);
                if (info == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_FILE_GET_INFO_ERROR, rpath));
                }
                rpath = info.ParentPath;
            }
            return rpath;
        }

        internal string CreateExtendedDisk(HyperVVM hvvm, StorageProfile disk, string rootpath)
        {
            uint statusCode;
            // The disk folder comes from the storage location first, then the given root path,
            // then the host's default virtual hard disk folder. CreateVHDPath builds the file path
            // in that folder with the host's default disk format.
            string path = GetPathByLocation(disk.Location);
            if (path == null)
            {
                if (rootpath != null)
                {
                    path = rootpath;
                }
                else
                {
                    path = hvvm.Scope.DefaultVirtualHardDiskPath;
                }
            }
            path = hvvm.CreateVHDPath(path, null, true, null, hvvm.Scope.GetVirtualHardDiskFormat(null));

            ulong size = (ulong)disk.Size;
            // Fixed is tested before Dynamic, so a type carrying both flags creates a fixed disk;
            // a type with neither is logged and null is returned instead of a path.
            if (DiskType.Fixed == (disk.DiskType & DiskType.Fixed))
            {
                PreLock();
                try
                {
                    // A fixed disk is created under PreLock/PostLock with the dedicated
                    // TIMEOUT_CREATEDISK, and that Timeout value stays set after this method.
                    // PostLock sits in finally, so the lock is released even when creation or the
                    // file check fails.
                    Timeout = HyperVConstant.TIMEOUT_CREATEDISK;
                    statusCode = hvvm.Scope.CreateFixedVirtualHardDisk(ref path, size, out job);
                    WaitForJobCompleted(statusCode);
                    ConfirmFileExists(hvvm.Scope, path);
                }
                finally
                {
                    PostLock();
                }
            }
            else if (DiskType.Dynamic == (disk.DiskType & DiskType.Dynamic))
            {
                // Dynamic disks use the current Timeout and no lock. In both branches path is
                // passed by ref, so the returned path is the one left by the creation call.
                statusCode = hvvm.Scope.CreateDynamicVirtualHardDisk(ref path, size, out job);
                WaitForJobCompleted(statusCode);
                ConfirmFileExists(hvvm.Scope, path);

            }
            else
            {
                Debug.Log("Unknown DiskType: {0}", disk.DiskType);
                return null;
            }
            return path;
        }

        private string GetPathByLocation(string location)
        {
            string path = null;

            // An empty location yields null so the caller falls back to its own defaults.
            if (!string.IsNullOrEmpty(location))
            {
                // The datastore name must resolve to a real path, otherwise the call fails with an
                // invalid datastore error.
                path = Converter.GetReallyPath(location);
                if (path == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_INVALID_DATASTORE_NAME, path));
                }
                // When the database holds a partition of that name with a default directory, it is
                // appended by plain concatenation, so any separator must already be part of the
                // stored values.
                DiskPartition part = DaoUtility.GetDiskPartitionByName(location);
                if (part != null)
                {
                    if (!string.IsNullOrEmpty(part.DefaultDirectory))
                    {
                        path += part.DefaultDirectory;
                    }
                }
            }
            return path;
        }

        internal ManagementObject CheckIDEControllerPosition(HyperVVM tvm, uint controllerID, uint position)
        {
            // Looks up the IDE controller with the given ID; if it exists its position must be
            // vacant, or an OperationException is thrown. Null means no controller with that ID
            // exists.
            using (ManagementObject o = tvm.GetIDEController(controllerID))
            {
                if (o != null)
                {
                    CheckControllerPosition(tvm, o.Path.Path, ControllerType.IDE, controllerID, position);
                    return o;
                }
            }
            return null;
        }

        private void CheckControllerPosition(HyperVVM hvvm, string Path, ControllerType type, uint BusNumber, uint Position)
        {
            // Any device already parented at that address makes the slot unusable; the exception
            // carries the VM name, upper-cased controller type, bus and position. A normal return
            // means the slot is free.
            using (ManagementObjectCollection devs = hvvm.GetSpecifiedResourcesByParentAddress(Path, Position))
            {
                if (devs.Count > 0)
                {
                    string message = string.Format(Resources.MSG_INVALID_Controller, hvvm.ElementName, type.ToString().ToUpper(), BusNumber, Position);
                    throw new OperationException(message);
                }
            }
        }

        internal bool isCorrectController(ControllerType type, ulong busNumber, ulong potition, IList<StorageProfile> storages)
        {
            // True when no storage profile explicitly claims this type, bus and position, so the
            // slot is not reserved for another disk in the same request; a matching profile gives
            // false.
            foreach (StorageProfile s in storages)
            {
                if (s.ControllerType == type && s.BusNumber == (int)busNumber && s.Position == (int)potition)
                { return false; }
            }
            return true;
        }

        internal uint GetNextAvailableDriveLocation(HyperVVM tvm, uint index, out ManagementObject controller, out ControllerType type, out ulong busNumber, out uint location)
        {
            // The search index is a flat slot number. 0–3 cover two IDE controllers with two
            // positions each, and 4 up to 4 + 64 × 4 = 260 cover four SCSI controllers with 64
            // positions each. Index 3 is IDE controller 1, position 1; index 70 is SCSI controller
            // (70 − 4) / 64 = 1, location 66 % 64 = 2.
            const uint MAXINDEX = 4 + 64 * 4;
            ManagementObject[] @ides = null;
            ManagementObject[] @sscs = null;
            ManagementObject c;
            uint l,
                i;
            string address;

            do
            {
                if (index < 4)
                {
                    if (@ides == null)
                    {
                        // IDE controllers are read once per call and placed by their Address
                        // value, so controller "1" lands in slot 1 whatever order WMI returns them
                        // in.
                        @ides = new ManagementObject[2];
                        using (ManagementObjectCollection o = tvm.GetSpecifiedResourcesByType(tvm.Scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_EMULATEDIDECONTROLLER_HV : HyperVConstant.RESOURCESUBTYPE_EMULATEDIDECONTROLLER))
                            foreach (ManagementObject c2 in o)
                            {
                                address = c2[HyperVConstant.WMIP_RASD_ADDRESS] as string;
                                @ides[int.Parse(address)] = c2;
                            }
                    }
                    i = index / 2;
                    c = @ides[i];
                    l = index % 2;
                }
                else
                {
                    if (@sscs == null)
                    {
                        // SCSI controllers are read once per call and stored in the order WMI
                        // enumerates them, not by bus number.
                        @sscs = new ManagementObject[4];
                        uint count = 0;
                        using (ManagementObjectCollection o = tvm.GetSpecifiedResourcesByType(tvm.Scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER_HV : HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER))
                            foreach (ManagementObject c2 in o)
                                @sscs[count++] = c2;
                    }

                    i = (index - 4) / 64;
                    c = @sscs[i];
                    l = (index - 4) % 64;

                    // A missing SCSI controller for that slot is created on demand and cached, so
                    // later indexes on the same controller reuse it.
                    if (c == null)
                    {
                        c = CreateSCSIController(tvm, (int)i);
                        @sscs[i] = c;
                    }
                }
                try
                {
                    // An occupied position raises OperationException, which is caught so the
                    // search moves to the next index; any other exception leaves the method.
                    this.CheckControllerPosition(tvm, c.Path.Path, ControllerType.SCSI, i, l);
                    controller = c;
                    location = l;
                    // Type and bus come from the controller itself: a resource of type
                    // TALTANORController yields ControllerType.TALTANOR with a bus looked up in
                    // the VM's SCSI table, anything else is IDE with bus index / 2.
                    UInt16 controllerResType = (UInt16)controller[HyperVConstant.WMIP_RASD_RESOURCETYPE];
                    if (controllerResType == (ushort)HyperV_ResourceType.TALTANORController)
                    {
                        type = ControllerType.TALTANOR;
                        busNumber = GetTALTANORControllerBusNumber(tvm, controller);
                    }
                    else
                    {
                        type = ControllerType.IDE;
                        busNumber = index / 2;
                    }
                    // Returns the index after the one used, so passing it back continues the
                    // search from the next slot.
                    return ++index;
                }
                catch (OperationException)
                {
                    // continue in a do-while jumps to the condition, which increments index before
                    // comparing it with MAXINDEX.
                    continue;
                }
            }
            while (index++ < MAXINDEX);
            // Reached only when every index up to MAXINDEX was occupied or skipped.
            throw new OperationException(string.Format(Resources.MSG_FULL_DISK_SLOT, tvm.ElementName));
        }

        private ulong GetTALTANORControllerBusNumber(HyperVVM tvm, ManagementObject controller)
        {
            // Matches the second backslash-separated segment of the controller's InstanceID
            // against the first four SCSITable entries, which CreateSCSIController fills with that
            // same segment. Returns the matching slot, or 4, which lies outside the 0–3 range,
            // when the controller is not recorded.
            string instanceid = (string)controller[HyperVConstant.WMIP_RASD_INSTANCEID];
            string[] ids = instanceid.Split('\\');

            for (ulong i = 0; i < 4; i++)
            {
                if (tvm.SCSITable[i] == ids[1])
                {
                    return i;
                }
            }
            return 4;
        }

        internal void AddExtendDiskToIDEController(HyperVVM hvvm, List<string> DriveList, Queue<string> VHDPathList, List<string> ExsitVHDPathList, StorageProfile storage, string rootpath)
        {
            // Validates an explicitly placed IDE disk before anything is added: bus 0 position 0
            // is refused, bus or position above 2 is refused with specific messages, and a missing
            // controller or occupied slot raises the generic controller error.
            if (storage.BusNumber == 0 && storage.Position == 0)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_Controller, hvvm.ElementName, storage.DiskType.ToString().ToUpper(), storage.BusNumber, storage.Position));
            }
            if (storage.BusNumber > 2)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_IDE_Controller_ID, hvvm.ElementName, storage.BusNumber));
            }
            if (storage.Position > 2)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_Controller_CHANNEL, hvvm.ElementName, storage.Position));
            }

            using (ManagementObject controller = CheckIDEControllerPosition(hvvm, (uint)storage.BusNumber, (uint)storage.Position))
            {
                if (controller == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_INVALID_Controller, hvvm.ElementName, storage.DiskType.ToString().ToUpper(), storage.BusNumber, storage.Position));
                }
                //check position is vacant
                CheckControllerPosition(hvvm, controller.Path.Path, ControllerType.IDE, (uint)storage.BusNumber, (uint)storage.Position);
                // A shared physical disk is attached at once through AddPhysicalDiskDrive; any
                // other disk adds a drive definition to DriveList and a VHD path to the queue for
                // the caller to apply.
                if (DiskType.SharedPhysicalDisk == (storage.DiskType & DiskType.SharedPhysicalDisk))
                {
                    using (ManagementObject p = hvvm.Scope.GetDiskInVMDriveByUniqueID(storage.UniqueId))
                    {
                        AddPhysicalDiskDrive(hvvm, p, controller, (uint)storage.Position);
                    }
                }
                else
                {
                    SetDriveAndExtendDisk(hvvm, DriveList, VHDPathList, ExsitVHDPathList, storage, rootpath, ControllerType.IDE, controller, storage.Position);
                }
            }
        }

        /// <summary>
        /// Adds one drive entry to DriveList and one path to VHDPathList per call, in the same
        /// order, keeping the two aligned. A named disk reuses the file at Location + Name after a
        /// sharing check and is also recorded in the existing-file list; an unnamed one gets a new
        /// VHD from CreateExtendedDisk.
        /// </summary>
        private void SetDriveAndExtendDisk(HyperVVM hvvm, List<string> DriveList, Queue<string> VHDPathList, List<string> ExsitVHDPathList, StorageProfile storage, string rootpath, ControllerType ControllerType, ManagementObject CurrentController, int position)
        {
            // add Hard Disk Drive
            SetDrive(hvvm, DriveList, CurrentController, (uint)position);
            // Create	virtual	hard disk
            string path = string.Empty;
            if (!string.IsNullOrWhiteSpace(storage.Name))
            {
                path = Converter.GetReallyPath(storage.Location) + storage.Name;
                // The sharing check receives the unresolved Location + Name, while the queued path
                // uses the resolved datastore path; NotifyMessage is passed so the check can
                // report to the user.
                hvvm.Scope.CheckShareVirtualDiskFile(ControllerType, storage.Location + storage.Name, NotifyMessage);
                // To add vhd pathList wnich is exists vhd.
                ExsitVHDPathList.Add(path);
            }
            else
            {
                path = CreateExtendedDisk(hvvm, storage, rootpath);
            }
            Debug.Log("The VHD file is created.");
            VHDPathList.Enqueue(path);
        }

        /// <summary>
        /// Only serializes a synthetic disk drive definition at the given position under the
        /// controller; nothing is added to the VM here. WS2012R2 and later name the position
        /// property AddressOnParent, older hosts Address.
        /// </summary>
        internal void SetDrive(HyperVVM hvvm, List<string> DriveList, ManagementObject CurrentController, uint Position)
        {
            String SyntheticDiskDriveSubType;
            String RASDAddress;
            if (hvvm.Scope.IsLaterWS2012R2)
            {
                SyntheticDiskDriveSubType = HyperVConstant.RESOURCESUBTYPE_SYNTHETICDISKDRIVE_HV;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESSONPARENT;
            }
            else
            {
                SyntheticDiskDriveSubType = HyperVConstant.RESOURCESUBTYPE_SYNTHETICDISKDRIVE;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESS;
            }
            using (ManagementObject drive = hvvm.Scope.GetDefaultResource(SyntheticDiskDriveSubType))
            {
                drive[RASDAddress] = Position;
                drive[HyperVConstant.WMIP_RASD_PARENT] = CurrentController.Path.Path;
                DriveList.Add(drive.GetText(TextFormat.CimDtd20));
            }
        }
        /// <summary>
        /// Overload without a root path, so CreateExtendedDisk falls back to the location or the
        /// host's default folder.
        /// </summary>
        internal void AddExtendDiskToIDEController(HyperVVM hvvm, List<string> DriveList, Queue<string> VHDPathList, List<string> ExistVHDPathList, StorageProfile storage)
        {
            AddExtendDiskToIDEController(hvvm, DriveList, VHDPathList, ExistVHDPathList, storage, null);
        }

        /// <summary>
        /// Places an explicitly positioned SCSI disk. Buses up to 4 and positions up to 64 pass
        /// this check. If the target controller is still missing after the lower ones are ensured
        /// and fewer than four exist, it is created; an existing controller must have the position
        /// vacant.
        /// </summary>
        internal void AddExtendDiskToSCSIController(HyperVVM hvvm, List<string> DriveList, Queue<string> VHDPathList, List<string> ExistVHDPathList, StorageProfile storage, string rootpath)
        {
            if (storage.BusNumber > 4)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_IDE_Controller_ID, hvvm.ElementName, storage.BusNumber));
            }
            if (storage.Position > 64)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_Controller_CHANNEL, hvvm.ElementName, storage.Position));
            }

            // Buses 0 to BusNumber − 1 are ensured first, so asking for bus 2 makes controllers 0
            // and 1 exist before controller 2 is looked up.
            CreateSCSIControllers(hvvm, storage.BusNumber);
            ManagementObject controller = hvvm.GetSCSIController(storage.BusNumber);
            if (controller == null)
            {
                using (ManagementObjectCollection controllers = hvvm.GetSpecifiedResourcesByType(hvvm.Scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER_HV : HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER))
                {
                    if (controllers.Count >= 4)
                    {
                        throw new OperationException(string.Format(Resources.MSG_INVALID_Controller, hvvm.ElementName, storage.DiskType.ToString().ToUpper(), storage.BusNumber, storage.Position));
                    }
                    // A freshly created controller has no devices, so this path skips the slot
                    // check.
                    controller = CreateSCSIController(hvvm, storage.BusNumber);
                }
            }
            else
            {
                CheckControllerPosition(hvvm, controller.Path.Path, ControllerType.TALTANOR, (uint)storage.BusNumber, (uint)storage.Position);
            }

            if (DiskType.SharedPhysicalDisk == (storage.DiskType & DiskType.SharedPhysicalDisk))
            {
                using (ManagementObject p = hvvm.Scope.GetDiskInVMDriveByUniqueID(storage.UniqueId))
                {
                    AddPhysicalDiskDrive(hvvm, p, controller, (uint)storage.Position);
                }
            }
            else
            {
                SetDriveAndExtendDisk(hvvm, DriveList, VHDPathList, ExistVHDPathList, storage, rootpath, ControllerType.TALTANOR, controller, storage.Position);
            }

        }

        /// <summary>
        /// Creates each missing controller below BusNumber. Creation failures are swallowed and the
        /// loop moves on, and each new object is disposed at once since only the addition to the VM
        /// matters.
        /// </summary>
        private void CreateSCSIControllers(HyperVVM hvvm, int BusNumber)
        {
            for (int i = 0; i < BusNumber; i++)
            {
                using (ManagementObject c = hvvm.GetSCSIController(i))
                {
                    if (c == null)
                    {
                        try
                        {
                            using (ManagementObject con = CreateSCSIController(hvvm, i))
                            {
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds a default synthetic SCSI controller to the VM, waits on the status, then opens the
        /// new controller by its returned path. The caller owns the returned object.
        /// </summary>
        private ManagementObject CreateSCSIController(HyperVVM hvvm, int BusNumber)
        {
            using (ManagementObject controllerDefault = hvvm.Scope.GetDefaultResource(hvvm.Scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER_HV : HyperVConstant.RESOURCESUBTYPE_SYNTHETICSCSICONTROLLER))
            {
                HyperVJob job;
                ManagementPath newControllerPath;
                UInt32 statusCode = hvvm.AddResource(controllerDefault, out newControllerPath, out job);
                WaitForJobCompleted(statusCode);
                ManagementObject newController = new ManagementObject(hvvm.Scope.Scope, newControllerPath, null);
                string instanceId = newController[HyperVConstant.WMIP_RASD_INSTANCEID].ToString();
                string[] ids = instanceId.Split('\\');

                // Records the new controller's ID against the bus number, which is what
                // GetTALTANORControllerBusNumber looks up.
                hvvm.SetSCSIControllerID(BusNumber, ids[1]);

                return newController;
            }
        }
        internal void AddExtendDiskToSCSIController(HyperVVM hvvm, List<string> DriveList, Queue<string> VHDPathList, List<string> ExistVHDPathList, StorageProfile storage)
        {
            AddExtendDiskToSCSIController(hvvm, DriveList, VHDPathList, ExistVHDPathList, storage, null);
        }

        /// <summary>
        /// Automatic placement: the slot search repeats until it yields a vacant slot that no
        /// profile in storages reserves, then the disk is attached there. Returns the index after
        /// the used slot so the next disk resumes from it; when all slots are full,
        /// GetNextAvailableDriveLocation throws.
        /// </summary>
        internal uint AddExtendDiskAutoDetect(HyperVVM hvvm, uint index, List<string> DriveList, Queue<string> VHDPathList, List<string> ExistVHDPathList, StorageProfile storage, string rootpath, IList<StorageProfile> storages)
        {
            ManagementObject controller = null;
            uint position;
            ulong busNumber;
            ControllerType ctype;
            do
            {
                index = GetNextAvailableDriveLocation(hvvm, index, out controller, out ctype, out busNumber, out position);
            }
            while (!isCorrectController(ctype, busNumber, position, storages));
            Debug.Log("AutoDetect. Correct location :{0}{1}-{2}", ctype.ToString(), busNumber, position);
            if (DiskType.SharedPhysicalDisk == (storage.DiskType & DiskType.SharedPhysicalDisk))
            {
                using (ManagementObject p = hvvm.Scope.GetDiskInVMDriveByUniqueID(storage.UniqueId))
                {
                    AddPhysicalDiskDrive(hvvm, p, controller, position);
                }
            }
            else
            {
                SetDriveAndExtendDisk(hvvm, DriveList, VHDPathList, ExistVHDPathList, storage, rootpath, ctype, controller, (int)position);
            }
            return index;
        }

        /// <summary>
        /// Overload without a root path, passing null through.
        /// </summary>
        internal uint AddExtendDiskAutoDetect(HyperVVM hvvm, uint index, List<string> DriveList, Queue<string> VHDPathList, List<string> ExistVHDPathList, StorageProfile storage, IList<StorageProfile> storages)
        {
            return
                AddExtendDiskAutoDetect(hvvm, index, DriveList, VHDPathList, ExistVHDPathList, storage, null, storages);
        }

        /// <summary>
        /// Unlike SetDrive, this adds the passthrough drive to the VM immediately and waits on the
        /// status. HostResource points at the physical disk, and nothing goes into DriveList or the
        /// VHD queue.
        /// </summary>
        private void AddPhysicalDiskDrive(HyperVVM hvvm, ManagementObject disk, ManagementObject controller, uint position)
        {
            String PhysicalDiskDriveSubType;
            String RASDAddress;
            if (hvvm.Scope.IsLaterWS2012R2)
            {
                PhysicalDiskDriveSubType = HyperVConstant.RESOURCESUBTYPE_PHYSICALDISKDRIVE_HV;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESSONPARENT;
            }
            else
            {
                PhysicalDiskDriveSubType = HyperVConstant.RESOURCESUBTYPE_PHYSICALDISKDRIVE;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESS;
            }
            using (ManagementObject pdiskdrive = hvvm.Scope.GetDefaultResource(PhysicalDiskDriveSubType))
            {
                pdiskdrive[HyperVConstant.WMIP_RASD_HOSTRESOURCE] = new string[] { disk.Path.Path };
                pdiskdrive[RASDAddress] = position;
                pdiskdrive[HyperVConstant.WMIP_RASD_PARENT] = controller.Path.Path;
                uint sts = hvvm.AddResource(pdiskdrive, out job);
                WaitForJobCompleted(sts);
                Debug.Log("The physical disk drive is created.");
            }
        }

        internal ManagementObject GetAvailableIDEController(HyperVVM hvvm, MachineProfile machineProfile, out ulong busNumber, out uint address)
        {
            // Searches IDE slots from index 1 (controller 0, position 1) to index 3 (controller 1,
            // position 1), so controller 0 position 0 is never offered.
            const uint IDEINDEX = 1;
            const uint MAXINDEX = IDEINDEX + 2;

            ManagementObject controller = null;
            uint next = GetAvailableController(hvvm, IDEINDEX, MAXINDEX, machineProfile.StorageProfiles, out controller, out busNumber, out address);
            // The search returns the index after the slot found, so a hit at index 3 returns 4 and
            // still passes. A search that ran into the SCSI range returns 5 or more and counts as
            // full.
            if (next > MAXINDEX + 1)
            {
                throw new OperationException(string.Format(Resources.MSG_FULL_DISK_SLOT, hvvm.ElementName));
            }
            return controller;
        }

        internal uint GetAvailableSCSIController(HyperVVM hvvm, uint index, IList<StorageProfile> storageProfiles, out ManagementObject controller, out uint address)
        {
            // Same flat index space as GetNextAvailableDriveLocation, limited to its full 260
            // range; the bus number is discarded and the caller resumes from the returned index.
            const uint MAXINDEX = 4 + 64 * 4;
            ulong busNumber;
            index = GetAvailableController(hvvm, index, MAXINDEX, storageProfiles, out controller, out busNumber, out address);
            return index;
        }

        /// <summary>
        /// Repeats the slot search until a slot is not reserved by storages or the index passes
        /// maxIndex. The result may lie beyond maxIndex, so callers compare it themselves; the log
        /// line appears only for an in-range result.
        /// </summary>
        internal uint GetAvailableController(HyperVVM hvvm, uint index, uint maxIndex, IList<StorageProfile> storages, out ManagementObject controller, out ulong busNumber, out uint address)
        {
            ControllerType ctype;
            do
            {
                index = GetNextAvailableDriveLocation(hvvm, index, out controller, out ctype, out busNumber, out address);
            }
            while (!isCorrectController(ctype, busNumber, address, storages) && index <= maxIndex);

            if (controller != null && index <= maxIndex)
            {
                TraceAll.Log("AutoDetect. Correct location :{0}{1}-{2}", ctype.ToString(), busNumber, address);
            }

            return index;
        }

        /// <summary>
        /// Attaches a DVD drive at the next available slot and queues storage.Name as the ISO path
        /// for the caller; the returned index is not range-checked here.
        /// </summary>
        internal uint AddOpticalDriveAutoDetect(HyperVVM hvvm, uint index, uint maxIndex, List<string> DriveList, Queue<string> ISOPathList, StorageProfile storage, IList<StorageProfile> storages)
        {
            uint position;
            ulong busNumber;
            ManagementObject controller = null;
            index = GetAvailableController(hvvm, index, maxIndex, storages, out controller, out busNumber, out position);

            SetOpticalDriveAndDisk(hvvm, DriveList, ISOPathList, storage, controller, position);

            return index;
        }

        private void SetOpticalDriveAndDisk(HyperVVM hvvm, List<string> DriveList, Queue<string> ISOPathList, StorageProfile storage, ManagementObject CurrentController, uint address)
        {
            // add CD/DVD Drive
            SetOpticalDrive(hvvm, DriveList, CurrentController, address);
            // Create	CD/DVD file
            ISOPathList.Enqueue(storage.Name);
        }

        /// <summary>
        /// Serialize-only counterpart of SetDrive for synthetic DVD drives, with the same
        /// AddressOnParent versus Address split by host version.
        /// </summary>
        internal void SetOpticalDrive(HyperVVM hvvm, List<string> DriveList, ManagementObject CurrentController, uint address)
        {
            string SyntheticDVDDriveSubType;
            string RASDAddress;
            if (hvvm.Scope.IsLaterWS2012R2)
            {
                SyntheticDVDDriveSubType = HyperVConstant.RESOURCESUBTYPE_SYNTHETICDVDDRIVE_HV;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESSONPARENT;
            }
            else
            {
                SyntheticDVDDriveSubType = HyperVConstant.RESOURCESUBTYPE_SYNTHETICDVDDRIVE;
                RASDAddress = HyperVConstant.WMIP_RASD_ADDRESS;
            }
            using (ManagementObject drive = hvvm.Scope.GetDefaultResource(SyntheticDVDDriveSubType))
            {
                drive[RASDAddress] = address;
                drive[HyperVConstant.WMIP_RASD_PARENT] = CurrentController.Path.Path;
                DriveList.Add(drive.GetText(TextFormat.CimDtd20));
            }
        }

        /// <summary>
        /// Connects an added NIC to a virtual switch. The network name is either
        /// "&lt;switch&gt;-VLAN:NONE" or "&lt;switch&gt;-VLAN:&lt;id&gt;", or the name of a VLAN
        /// entry on one of the host's switches, or else a plain switch name with VLAN 0. WS2012R2
        /// and later hosts then connect through ConnectNetworkV2, older hosts through the legacy
        /// connect call.
        /// </summary>
        internal void ConnectNIC2VS(HyperVVM hvvm, Manager vmServerManager, string networkName, ManagementPath NewNIC)
        {
            string vsname = string.Empty;
            string vsid = string.Empty;
            int vlanid = -1;

            if (NewNIC == null)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "NIC"));
            }

            // Matching is case-insensitive and unanchored, and the greedy switch group takes
            // everything before the last "-VLAN:". So "Sw-A-VLAN:20" gives switch "Sw-A" with VLAN
            // 20, and "Sw-A-VLAN:none" gives VLAN 0.
            string vsPattern = "(?<VirtualSwitch>.+)-VLAN:(NONE|(?<VlanID>\\d+))";
            Regex rVs = new Regex(vsPattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
            Match mVs = rVs.Match(networkName);
            if (mVs.Success)
            {
                vsname = mVs.Groups["VirtualSwitch"].Value;
                string vv = mVs.Groups["VlanID"].Value;
                if (string.IsNullOrEmpty(vv))
                {
                    vlanid = 0;
                }
                else
                {
                    // A number too large for int leaves vlanid at −1, which the range check below
                    // rejects.
                    try
                    {
                        vlanid = int.Parse(vv);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Error: {0}", e);
                    }
                }
            }
            else
            {
                // Without the pattern, each switch's VLAN list is searched for an entry named
                // exactly networkName. The first hit supplies the switch name, the entry name as
                // port group and its VLAN ID. A result with an empty name counts as not found.
                foreach (VirtualSwitchData vsd in hvvm.Scope.VirtualSwitchData)
                {
                    List<DeviceVLANData> vlans = vsd.VLANList;
                    DeviceVLANData dvd = vlans.Find(delegate(DeviceVLANData vlan) { return vlan.Name.Equals(networkName); });
                    if (!string.IsNullOrEmpty(dvd.Name))
                    {
                        vsname = vsd.ElementName;
                        vsid = dvd.Name;
                        vlanid = dvd.VLANID;
                        break;
                    }
                }

                // No VLAN entry matched, so the whole name is taken as the switch name with no
                // VLAN.
                if (string.IsNullOrEmpty(vsname))
                {
                    vsname = networkName;
                    vlanid = 0;
                }
            }

            // The VLAN ID must lie between 0 and VLANIDMAX inclusive, and a switch name must have
            // been found.
            if (vlanid < 0 || vlanid > HyperVConstant.VLANIDMAX || String.IsNullOrEmpty(vsname))
            {
                Debug.Log("Invalid network name:{0}", networkName);
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "VLANName"));
            }

            ManagementObject vs = null;
            // Switches are looked up ignoring case; when more than one comes back, the result of
            // GetVirtualSwitch for the name is tried first, and otherwise the first
            // case-insensitive match is used.
            List<ManagementObject> vSwitchs = hvvm.Scope.GetVirtualSwitchIgnoreCase(vsname);
            if (vSwitchs.Count > 1)
            {
                vs = hvvm.Scope.GetVirtualSwitch(vsname);
            }
            if (vs == null)
            {
                foreach (ManagementObject v in vSwitchs)
                {
                    vs = v;
                    break;
                }
            }

            if (vs == null)
            {
                Debug.Log("Not found Virtualswitch:{0}", vsname);
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VN, vsname));
            }

            // On WS2012 and later a port group name is given the VIRTUALSWITCH_PGPREFIX prefix
            // before being passed on.
            if (hvvm.Scope.IsLaterWS2012 && !string.IsNullOrEmpty(vsid))
            {
                vsid = HyperVConstant.VIRTUALSWITCH_PGPREFIX + vsid;
            }
            ManagementPath port = null;
            if (hvvm.Scope.IsLaterWS2012R2)
            {
                ConnectNetworkV2(hvvm, NewNIC, vs, vsid, vlanid);
            }
            else
            {
                UInt32 sts = hvvm.ConnectNetwork(NewNIC, vs, vsid, vlanid, out port, out job);
                WaitForJobCompleted(sts);
            }
            Debug.Log("{0}, {1},  {2}, {3}", vmServerManager, HyperVWMIBase.GetString(vs, "Name"), HyperVWMIBase.GetString(vs, "ElementName"), vlanid);
            vs.Dispose();
            if (port != null)
            {
                hvvm.Scope.DeleteSwitchPort(port);
            }
        }

        /// <summary>
        /// Connects the NIC to the switch, waits, then sets the VLAN on the NIC's port allocation.
        /// If the connect call returns no port path, the NIC's Ethernet port allocation setting
        /// data is looked up instead. A ManagementException is logged with its code and rethrown.
        /// </summary>
        internal void ConnectNetworkV2(HyperVVM hvvm, ManagementPath nicpath, ManagementObject vs, string portGroupName, int vlanid)
        {
            if (vlanid < 0 || vlanid > HyperVConstant.VLANIDMAX)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "VLANID:" + vlanid));
            }
            uint sts = 0;

            Debug.Log("add to Vlan {0}-{1}.", HyperVWMIBase.GetString(vs, "ElementName"), vlanid.ToString());
            try
            {
                ManagementPath port = null;
                sts = hvvm.ConnectNicToVirtualSwitchV2(nicpath, vs, portGroupName, out port, out job);
                WaitForJobCompleted(sts);
                if (port == null)
                {
                    port = hvvm.Scope.GetEthernetPortAllocationSettingDataByNic(nicpath).Path;
                }
                sts = hvvm.Scope.SetVlanIdV2(port, vlanid, out job);
                WaitForJobCompleted(sts);
            }
            catch (ManagementException e)
            {
                Warning.Log("Error: {0}", e.ErrorCode);
                throw;
            }
        }

        /// <summary>
        /// Says whether the system disk must be converted to reach the requested type, and to
        /// which. Fixed requested from a dynamic or differencing source gives Fixed, and Dynamic
        /// requested from a fixed or differencing source gives Dynamic. The same type or an unknown
        /// source gives false with Unknown. Fixed is tested first when both flags are set.
        /// </summary>
        internal static bool DetermineCreateMethod(DiskType type, out VHDType totype, VHDType SystemDiskType)
        {
            if (DiskType.Fixed == (type & DiskType.Fixed))
            {
                if (SystemDiskType == VHDType.Dynamic || SystemDiskType == VHDType.Differencing)
                {
                    totype = VHDType.Fixed;
                    return true;
                }
            }
            else if (DiskType.Dynamic == (type & DiskType.Dynamic))
            {
                if (SystemDiskType == VHDType.Fixed || SystemDiskType == VHDType.Differencing)
                {
                    totype = VHDType.Dynamic;
                    return true;
                }
            }
            totype = VHDType.Unknown;
            return false;
        }

        /// <summary>
        /// The WMI call takes the destination before the source. When the method returns, the value
        /// is JOB_SUCCESS; a thread abort cancels the job, if one is set, before being rethrown.
        /// </summary>
        internal uint ConverVirtualHardDisk(HyperVScope scope, String sourcePath, string destinationPath, VHDType ToType)
        {
            try
            {
                uint statusCode = scope.ConvertVirtualHardDisk(destinationPath, sourcePath, ToType, out job);
                WaitForJobCompleted(statusCode);
                ConfirmFileExists(scope, destinationPath);
            }
            catch (ThreadAbortException)
            {
                if (job != null) job.CancelJob();
                Trace.Log("Convert virtual disk cancelled.");
                throw;
            }
            return HyperVWMIBase.JOB_SUCCESS;
        }

        /// <summary>
        /// Turns a local path into an administrative-share UNC path on the host, so host "hv1" and
        /// "D:\VMs\a.vhd" give "\\hv1\D$\VMs\a.vhd". A path already starting with two backslashes
        /// is returned as is.
        /// </summary>
        private string ConvertToUNCPath(string hostName, string file)
        {
            if (file.StartsWith("\\\\")) return file;
            return String.Format("\\\\{0}\\{1}", hostName, file.Replace(":", "$"));
        }

        /// <summary>
        /// Copies a file on the host. If either path is UNC, the copy runs as cmd.exe COPY on the
        /// host with both paths converted to UNC; otherwise the host's WMI file copy is used and
        /// its return value decides. Both ways run ConfirmFileExists before reporting success, so
        /// the method returns 0 or throws. A thread abort deletes the target and rethrows.
        /// </summary>
        internal uint CopyFile(HyperVScope s, string ToFile, string FromFile)
        {
            uint statusCode;
            try
            {
                if (ToFile.StartsWith("\\\\") || FromFile.StartsWith("\\\\"))
                {
                    // Both paths are embedded in double quotes on the command line, so a path
                    // containing a quote character is refused before the command is built.
                    if (FromFile.IndexOf('"') >= 0 || ToFile.IndexOf('"') >= 0)
                    {
                        Error.Log("Failed to copy file from {0} to {1}", FromFile, ToFile);
                        throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, FromFile + "->" + ToFile));
                    }
                    string command = String.Format("cmd.exe /c COPY \"{0}\" \"{1}\"", ConvertToUNCPath(s.Hostname, FromFile), ConvertToUNCPath(s.Hostname, ToFile));
                    uint processId;
                    if (s.ExecuteCommands(s.Win32Scope, command, out processId))
                    {
                        // A process ID of 0 skips the wait; otherwise the wait is bounded by
                        // TimeLeft divided by 1000, so 120000 becomes 120.
                        if (processId != 0)
                        {
                            s.WaitForProcessCompleteConfirm(processId, TimeLeft / 1000);
                        }
                        ConfirmFileExists(s, ToFile);
                        Trace.Log("File Copied: {0} -> {1}", FromFile, ToFile);
                        return 0;
                    }
                    else
                    {
                        Error.Log("Failed to copy file from {0} to {1}", FromFile, ToFile);
                        throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, FromFile + "->" + ToFile));
                    }
                }

                using (ManagementBaseObject outParams = s.CopyFile(ToFile, FromFile))
                {
                    statusCode = Convert.ToUInt32(outParams[HyperVConstant.WMIP_RETURNVALUE]);
                }

                // Confirms a file		
                string errDes;
                // Return value 0 is the only success; three known codes get readable descriptions,
                // and any other code is reported by its number.
                if (statusCode == 0)
                {
                    ConfirmFileExists(s, ToFile);
                    Trace.Log("File Copied: {0} -> {1}", FromFile, ToFile);
                }
                else if (statusCode == HyperVConstant.ERRORCODE_COPY_FILE_ACCESSDENIED)
                {
                    errDes = "Access Denied(2)";
                    Error.Log("Failed to copy file from {0} to {1}: {2}", FromFile, ToFile, errDes);
                    throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, errDes));
                }
                else if (statusCode == HyperVConstant.ERRORCODE_COPY_FILE_ALREADYEXIST)
                {
                    errDes = "Object Already Exists(10)";
                    Error.Log("Failed to copy file from {0} to {1}: {2}", FromFile, ToFile, errDes);
                    throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, errDes));
                }
                else if (statusCode == HyperVConstant.ERRORCODE_COPY_FILE_SHARINGVIALATION)
                {
                    errDes = "Sharing violation(15)";
                    Error.Log("Failed to copy file from {0} to {1}: {2}", FromFile, ToFile, errDes);
                    throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, errDes));
                }
                else
                {
                    errDes = "Error code: " + statusCode;
                    Error.Log("Failed to copy file from {0} to {1}: {2}", FromFile, ToFile, errDes);
                    throw new OperationException(string.Format(Resources.MSG_FILE_COPY_ERROR, errDes));
                }
            }
            catch (ThreadAbortException)
            {
                Trace.Log("Copying cancelled.");
                // The target is deleted on abort whether or not any of it was written, so no
                // partial copy is left behind.
                s.DeleteFile(ToFile);
                throw;
            }

            return statusCode;
        }

        /// <summary>
        /// Maps partition type flags to a VHD type, testing Dynamic, then Fixed, then Differencing;
        /// a type with both Fixed and Differencing gives Fixed, and none of the three gives
        /// Unknown.
        /// </summary>
        internal VHDType GetDiskType(DiskPartition Partition)
        {
            VHDType toType = VHDType.Unknown;
            if (DataConverter.IntToBool((int)Partition.Type & (int)DiskType.Dynamic))
            {
                toType = VHDType.Dynamic;
            }
            else if (DataConverter.IntToBool((int)Partition.Type & (int)DiskType.Fixed))
            {
                toType = VHDType.Fixed;
            }
            else if (DataConverter.IntToBool((int)Partition.Type & (int)DiskType.Differencing))
            {
                toType = VHDType.Differencing;
            }
            return toType;
        }

        /// <summary>
        /// Returns the first partition in database order that is flagged as system disk and not as
        /// differencing; a null VM, no partitions or no match give null.
        /// </summary>
        internal static DiskPartition GetSystemDiskPartition(Machine sourceVM)
        {
            if (sourceVM != null)
            {
                List<DiskPartition> dps = DaoUtility.GetDiskPartitions(sourceVM);
                if (dps != null && dps.Count != 0)
                {
                    foreach (DiskPartition p in dps)
                    {
                        if (DataConverter.IntToBool((int)p.Type & (int)DiskType.SystemDisk) &&
                            !DataConverter.IntToBool((int)p.Type & (int)DiskType.Differencing))
                        {
                            return p;
                        }
                    }
                }
            }
            return null;
        }

        private delegate bool FileCheck(HyperVScope scope);

        /// <summary>
        /// These four helpers pass a condition to ConfirmFile and turn a timeout into a specific
        /// OperationException; on standalone hosts they return at once because ConfirmFile does not
        /// check there.
        /// </summary>
        internal void ConfirmFileExists(HyperVScope scope, string FilePath)
        {
            if (!ConfirmFile(scope, delegate(HyperVScope s) { return s.IsExistFile(FilePath); }))
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VHD, FilePath));
            }
        }

        internal void ConfirmFileNotExist(HyperVScope scope, string FilePath)
        {
            if (!ConfirmFile(scope, delegate(HyperVScope s) { return !s.IsExistFile(FilePath); }))
            {
                throw new OperationException(string.Format(Resources.MSG_FILE_DELETE_ERROR, FilePath));
            }
        }

        internal void ConfirmDirectoryExist(HyperVScope scope, string FullPath)
        {
            if (!ConfirmFile(scope, delegate(HyperVScope s) { return s.IsExistDirectory(FullPath); }))
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_DIRECTORY, FullPath));
            }
        }

        internal void ConfirmDirectoryNotExist(HyperVScope scope, string FullPath)
        {
            if (!ConfirmFile(scope, delegate(HyperVScope s) { return !s.IsExistDirectory(FullPath); }))
            {
                throw new OperationException(string.Format(Resources.MSG_DIRECTORY_DELETE_ERROR, FullPath));
            }
        }

        /// <summary>
        /// Registry value names and defaults, both in seconds: how long to poll for the file
        /// condition, and how long to wait after it holds.
        /// </summary>
        private static readonly string KEY_CONFIRM_FILE_TIMEOUT = "FileConfirmTimeout";
        private static readonly int defaultConfirmFileTimeout = 30; // s

        private static readonly string KEY_CONFIRM_FILE_WAIT = "FileConfirmWait";
        private static readonly int defaultConfirmFileWait = 10; // s

        /// <summary>
        /// Only clustered scopes are checked; standalone scopes succeed at once. The condition is
        /// tested immediately, then once a second up to the timeout, and after it holds the method
        /// sleeps the settle time before returning true. With defaults, a file appearing after 3 s
        /// returns after about 13 s, and one that never appears returns false after about 30 s.
        /// Registry values are read on every call.
        /// </summary>
        private bool ConfirmFile(HyperVScope scope, FileCheck FileCheck)
        {
            if (scope.Cluster == null)
            {
                return true;
            }
            int defaultConfirmWait = HyperVOperation.GetRegistryInt(KEY_CONFIRM_FILE_WAIT, defaultConfirmFileWait);
            if (FileCheck(scope))
            {
                Thread.Sleep(defaultConfirmWait * 1000);
                return true;
            }
            int interval = HyperVOperation.GetRegistryInt(KEY_CONFIRM_FILE_TIMEOUT, defaultConfirmFileTimeout);
            for (int i = 1; i <= interval; i++)
            {
                Thread.Sleep(1 * 1000);
                if (FileCheck(scope))
                {
                    Debug.Log("File Confirmed in {0}s", i);
                    Thread.Sleep(defaultConfirmWait * 1000);
                    return true;
                }
            }
            Debug.Log("Could not confirm file for {0}s", interval);
            return false;

        }

        /// <summary>
        /// Like ConvertToUNCPath but tolerant of empty input: a null or empty path or host name
        /// returns the path unchanged, while "E:\iso\x.iso" with host "hv1" becomes
        /// "\\hv1\E$\iso\x.iso".
        /// </summary>
        internal string ConvertToUncPath(string Path, string HostName)
        {
            if (!String.IsNullOrEmpty(Path))
            {
                if (!String.IsNullOrEmpty(HostName))
                {
                    if (!Path.StartsWith(@"\\"))
                    {
                        return String.Format(@"\\{0}\{1}", HostName, Path.Replace(':', '$'));
                    }
                }
            }
            return Path;
        }

        /// <summary>
        /// Applies the profile's custom properties to the VM. The legacy NIC is added first. Each
        /// other property is validated and written into a WMI setting object that is fetched lazily
        /// and shared by ref, so several properties touching one object produce one modification.
        /// The objects are applied at the end, failures there become a detail warning, and skipped
        /// properties are reported in grouped warnings.
        /// </summary>
        internal void SetCustomPropertys(MachineProfile profile, HyperVVM hvvm)
        {
            // Without a custom setting profile nothing is done, not even the legacy NIC.
            if (profile.CustomSettingProfile == null)
            {
                return;
            }

            AddLegacyNetwork(profile, hvvm);

            ManagementObject startupAndShutdownSettingData = null;
            ManagementObject globalSettingData = null;
            ManagementObject vCPUSettingData = null;
            ManagementObject vMemorySettingData = null;
            List<string> resourceList = new List<string>();
            // Stays true unless an indexed protected-vNIC key was applied, in which case the bare
            // key is not spread across every vNIC below.
            bool needModifyResourceSettings = true;
            // Protected-vNIC setting objects keyed by 1-based NIC index, so repeated entries for
            // the same NIC update a single object.
            Dictionary<int, ManagementObject> protectedIndexAndVsDic = new Dictionary<int, ManagementObject>();        
            foreach (CustomProperty customProperty in profile.CustomSettingProfile.Properties)
            {         
                bool isSaveProperty = false;
                if (CheckCustomPropertyCommon(customProperty))
                {
                    // Keys are split on "#", so "<name>#2" gives the handler key "<name>" and the
                    // NIC index "2"; the first part is trimmed and lowercased to choose the
                    // handler.
                    string[] key = customProperty.Name.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    switch (key[0].Trim().ToLower())
                    {
                        case HyperVConstant.CP_VM_VNIC_DEVICE_PROTECTED:
                            // key[1] is parsed here only after CheckvNICDeviceProtected has parsed
                            // the same text successfully, so int.Parse cannot fail at this point.
                            if (key.Length > 1 && (isSaveProperty = CheckvNICDeviceProtected(customProperty, hvvm)))
                            {
                                int index = int.Parse(key[1]);
                                SetvNICProtectedSettingData(index, customProperty.Value, hvvm, ref protectedIndexAndVsDic);
                                needModifyResourceSettings = false;
                            }
                            break;
                        case HyperVConstant.CP_VM_STARTUP_ACTION:
                        case HyperVConstant.CP_VM_SHUTDOWN_ACTION:
                        case HyperVConstant.CP_VM_STARTUP_DELAYTIME:
                            // On WS2012R2 and later, startup and shutdown values go into the same
                            // global settings object as boot order; older hosts use a separate
                            // object. Whichever handler needs the global object first creates it.
                            if (hvvm.Scope.IsLaterWS2012R2)
                            {
                                isSaveProperty = SetStartupAndShutdownAction(customProperty, hvvm, ref globalSettingData);
                            }
                            else
                            {
                                isSaveProperty = SetStartupAndShutdownAction(customProperty, hvvm, ref startupAndShutdownSettingData);
                            }
                            break;
                        case HyperVConstant.CP_VM_VCPU_COMPATIBILITY:
                            {
                                isSaveProperty = SetvCPUCompatibilitySetting(customProperty, hvvm, ref vCPUSettingData);
                                break;
                            }
                        case HyperVConstant.CP_VM_VCPU_NUMA_MAXNODE:
                        case HyperVConstant.CP_VM_VCPU_NUMA_MAXPROCESSOR:
                            {
                                isSaveProperty = SetvCPUNumaNodeSetting(customProperty, hvvm, ref vCPUSettingData);
                                break;
                            }
                        case HyperVConstant.CP_VM_VCPU_NUMA_MAXMEMORY:
                            {
                                isSaveProperty = SetvCPUNumaNodeMemorySetting(customProperty, hvvm, ref vMemorySettingData);
                                break;
                            }
                        case HyperVConstant.CP_VM_HARDWARE_BOOT_FIRST:
                            isSaveProperty = SetBootOrderFirst(customProperty, hvvm, typeof(BootOrder),ref globalSettingData);
                            break;
                    }
                    if (isSaveProperty)
                    {
                        // Only properties their handler accepted are saved; keys matching no case
                        // fall through the switch and are neither applied nor saved.
                        savedCustomPropertys.Add(customProperty);
                    }
                }
            }

            //In order to avoid only input vm.vnic.device:protected# setting key,need set all vNICs, 
            if (profile.FindCustomProperty(HyperVConstant.CP_VM_VNIC_DEVICE_PROTECTED) != null)
            {
                // The bare key applies one value to vNICs 1 through 8; indexes beyond the VM's NIC
                // count are skipped because GetvNICByIndex returns null for them. The property is
                // saved whenever its check passes, even when indexed keys made the spreading
                // unnecessary.
                CustomProperty vnic = profile.FindCustomProperty(HyperVConstant.CP_VM_VNIC_DEVICE_PROTECTED);
                if (CheckvNICDeviceProtected(vnic, hvvm))
                {
                    if (needModifyResourceSettings)
                    {
                        for (int index = 1; index <= 8; index++)
                        {
                            SetvNICProtectedSettingData(index, vnic.Value, hvvm, ref protectedIndexAndVsDic);
                        }
                    }
                    savedCustomPropertys.Add(vnic);
                }
            }

            // Each collected object is serialized and disposed as it joins the batch.
            if (protectedIndexAndVsDic.Count > 0)
            {
                foreach (ManagementObject vsd in protectedIndexAndVsDic.Values)
                {
                    using (vsd)
                    {
                        resourceList.Add(vsd.GetText(TextFormat.CimDtd20));
                    }
                }
            }

            if (vCPUSettingData != null)
            {
                using (vCPUSettingData)
                {
                    resourceList.Add(vCPUSettingData.GetText(TextFormat.CimDtd20));
                }
            }

            if (vMemorySettingData != null)
            {
                using (vMemorySettingData)
                {
                    resourceList.Add(vMemorySettingData.GetText(TextFormat.CimDtd20));
                }
            }

            // Global and startup/shutdown settings are modified first, then all resource settings
            // go in one batch: ModifyResourceSettings on WS2012 and later,
            // ModifyVirtualSystemResources before. Any exception stops the remaining steps and
            // becomes a detail warning, and properties already in savedCustomPropertys stay there.
            try
            {
                if (globalSettingData != null)
                {
                    ModifyVirtualSystemSettingData(globalSettingData, hvvm);
                }

                if (startupAndShutdownSettingData != null)
                {
                    ModifyVirtualSystemSettingData(startupAndShutdownSettingData, hvvm);
                }

                if (resourceList.Count > 0)
                {
                    uint sts = 0;
                    if (hvvm.Scope.IsLaterWS2012)
                    {
                        sts = HyperVWMIV2.ModifyResourceSettings(hvvm.Scope, resourceList.ToArray(), out job);
                    }
                    else
                    {
                        sts = HyperVWMI.ModifyVirtualSystemResources(hvvm.Scope, hvvm.CSPath, resourceList.ToArray(), out job);
                    }
                    WaitForJobCompleted(sts);
                }
            }
            catch (Exception e)
            {
                NotifyMessage(EventHistoryLevel.DetailWarning, string.Format(Resources.MSG_VM_CUSTOMIZE_SETTING_FAILED, e.Message));
                Warning.Log("Set MSVM_ResourceAllocationSettingData or Msvm_VirtualSystemSettingData by custom property is failure. Error:{0}", e.Message);

            }

            // Each category produces one warning listing every property name recorded for it.
            if (isValueIncorrect)
            {
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_INVALID_CUSTOMIZE_SETTING_VALUE, valueIncorrectItems));
            }
            if (isNeedG1)
            {
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_G2_NOT_SUPPORT_PROPERTY_SKIPPED, hvvm.ElementName, needG1Items));
            }
            if (isNeedVMSSupport)
            {
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_VMS_NOT_SUPPORT_PROPERTY_SKIPPED, needVMSSupportItems));
            }
            if (isNeedPowerOff)
            {
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_VM_POWER_ON_PROPERTY_SKIPPED, hvvm.ElementName, needPowerOffItems));
            }
        }

        /// <summary>
        /// Persists the saved properties for the VM; with no tracked machine, the record is fetched
        /// by UUID. When the profile's custom property count differs from the number of SystemData
        /// properties stored for the machine, all stored ones are deleted first; 3 in the profile
        /// against 5 stored clears all 5. The saved list is written in either case.
        /// </summary>
        internal void UpdateDBCustomPropertys(HyperVVM hvvm, MachineProfile profile)
        {
            Machine machine = null;
            //In add VM machine will be null, so need get machine to initialize savedCustomPropertys from db
            if (this.Machine == null)
            {
                machine = DaoUtility.GetVMByUuid(hvvm.Scope.Manager, hvvm.Uuid);
            }
            else
            {
                machine = Machine;
            }
            foreach (CustomProperty prop in savedCustomPropertys)
            {
                SetCustomPropertyDataForSaved(prop,machine);
            }

            int customSettingNum = (profile.CustomSettingProfile == null ?
                0 : profile.CustomSettingProfile.Properties.Count);
            int retrieveSavedNum =
                DaoUtility.EnumCustomPropertysByTarget(machine.Identifier, CustomPropertyType.SystemData).Count;
            if (customSettingNum != retrieveSavedNum)
            {
                DaoUtility.DeleteCustomPropertyByTargetId(machine.Identifier, CustomPropertyType.SystemData);
            }

            DaoUtility.UpdateCustomPropertys(savedCustomPropertys);
        }

        /// <summary>
        /// Stamps a saved property as machine SystemData owned by the given machine's identifier.
        /// </summary>
        private void SetCustomPropertyDataForSaved(CustomProperty savedProperty, Machine machine)
        {
            savedProperty.Type = CustomPropertyType.SystemData;
            savedProperty.TargetType = ElementType.Machine;
            savedProperty.TargetId = machine.Identifier;
        }

        /// <summary>
        /// Adds a legacy network adapter when the input is valid and the VM has no emulated NIC and
        /// is off. The add is applied immediately instead of being batched, and WMI or other
        /// failures become detail warnings. The property is saved whenever the input check passes,
        /// even if the add was skipped or failed.
        /// </summary>
        private void AddLegacyNetwork(MachineProfile profile,HyperVVM hvvm)
        {
            CustomProperty vNicLegacy = profile.FindCustomProperty(HyperVConstant.CP_VM_VNIC_LEGACY);
            if (vNicLegacy != null && CheckVNicLegacyInput(vNicLegacy, hvvm))
            {
                if (CheckVNicLegacyAdd(vNicLegacy, hvvm))
                {
                    using (ManagementObject legacyNetworkAdapter = AddVNicLegacy(vNicLegacy,hvvm))
                    {
                        if (legacyNetworkAdapter != null)
                        {
                            try
                            {
                                uint sts = hvvm.AddResource(legacyNetworkAdapter, out job);
                                WaitForJobCompleted(sts);
                            }
                            catch (ManagementException e)
                            {
                                NotifyMessage(EventHistoryLevel.DetailWarning, string.Format(Resources.MSG_VM_ADD_LEGACY_NIC_FAILED, string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message)));
                                Warning.Log("{0} {1}", "Add legacy network by custom property is failure.", string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message));
                            }
                            catch (Exception e)
                            {
                                NotifyMessage(EventHistoryLevel.DetailWarning, string.Format(Resources.MSG_VM_ADD_LEGACY_NIC_FAILED, e.Message));
                                Warning.Log("Add legacy network by custom property is failure. Error:{0}", e.Message);
                            }
                        }
                    }
                }
                savedCustomPropertys.Add(vNicLegacy);
            }
        }

        /// <summary>
        /// Returns null with a warning when the VM already has NIC_MAX adapters, counting emulated
        /// and synthetic together. When the database enables a MAC range, a static address is
        /// allocated and formatted as 12 uppercase hex digits, so 0x1A2B becomes "000000001A2B".
        /// The caller disposes the returned object.
        /// </summary>
        private ManagementObject AddVNicLegacy(CustomProperty legacy, HyperVVM hvvm)
        {
            TraceAll.Log("New custom parameter: {0} = {1}", legacy.Name, legacy.Value);
            if (hvvm.EmulatedNICList.Count + hvvm.SyntheticNICList.Count >= HyperV_ConstM.NIC_MAX)
            {
                NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_NIC_LARGER_THAN_MAX);
                Debug.Log("Because vNIC number is up to maximum, can not add legacy network by Custom Property. ({0} = {1})", legacy.Name, legacy.Value);
                return null;
            }
            ManagementObject ume = hvvm.Scope.GetDefaultResource(hvvm.Scope.IsLaterWS2012R2 ? HyperVConstant.RESOURCESUBTYPE_EMULATEDETHERNETPORT_HV : HyperVConstant.RESOURCESUBTYPE_EMULATEDETHERNETPORT);
            if(ume != null)
            {
                if (DaoUtility.isEnableMACAddressRange())
                {
                    ume["StaticMacAddress"] = true;
                    ume["Address"] = string.Format("{0:X012}", AssignMacAddress.GetInstance().Allocate());
                }
                return ume;
            }
            return null;
        }

        /// <summary>
        /// Properties with a null object, name or value are skipped silently; no warning is
        /// recorded for them.
        /// </summary>
        private bool CheckCustomPropertyCommon(CustomProperty customProperty)
        {
            if (customProperty == null || string.IsNullOrEmpty(customProperty.Name) || string.IsNullOrEmpty(customProperty.Value))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delay time must be a non-negative whole number of seconds and is sent as a DMTF
        /// interval, so 90 becomes "00000000000130.000000:000". Startup and shutdown actions must
        /// name a member of their enum and are translated by GetReallyActionValue. On WS2012 and
        /// later, a shutdown action for a VM that is not off goes to the power-off warning and is
        /// not written.
        /// </summary>
        private bool SetStartupAndShutdownAction(CustomProperty cp, HyperVVM hvvm, ref ManagementObject globalSettingData)
        {
            bool b = true;
            object objV = null;
            if (HyperVConstant.CP_VM_STARTUP_DELAYTIME.Equals(cp.Name, StringComparison.OrdinalIgnoreCase))
            {
                if (b = CheckNumberCustomPropertyValue(cp))
                {
                    TimeSpan time = new TimeSpan(0, 0, int.Parse(cp.Value));
                    objV = ManagementDateTimeConverter.ToDmtfTimeInterval(time);
                }
            }
            else
            {
                Type t = GetEnumTypeByCustomPropertyName(cp.Name);
                if (b = CheckEnumCustomPropertyValue(cp, t))
                {
                    objV = GetReallyActionValue(cp, hvvm);
                }
                if (HyperVConstant.CP_VM_SHUTDOWN_ACTION.Equals(cp.Name, StringComparison.OrdinalIgnoreCase))
                {
                    if (hvvm.PowerStatus != PowerStatus.Off && hvvm.Scope.IsLaterWS2012)
                    {
                        CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, cp.Name);
                        b = false;
                    }
                }
            }
            // Written only when every check passed; the setting object is fetched on first use.
            if (b)
            {
                SetCustomPropertyToSettingData(cp.Name, objV, hvvm, ref globalSettingData);
            }
            return b;
        }

        /// <summary>
        /// Accepts only "true" or "false" in any case, and only for a powered-off VM. The text goes
        /// to LimitProcessorFeatures on the processor setting object shared with the NUMA handler,
        /// fetched with the V2 or older call by host version.
        /// </summary>
        private bool SetvCPUCompatibilitySetting(CustomProperty cp, HyperVVM hvvm, ref ManagementObject vCPUSettingData)
        {
            if (CheckBoolCustomPropertyValue(cp))
            {
                if (hvvm.PowerStatus != PowerStatus.Off)
                {
                    CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, cp.Name);
                    return false;
                }

                if (vCPUSettingData == null)
                {
                    if (hvvm.Scope.IsLaterWS2012)
                    {
                        vCPUSettingData = hvvm.GetProcessorSettingDataV2();
                    }
                    else
                    {
                        vCPUSettingData = hvvm.GetProcessorSettingData();
                    }
                }
                vCPUSettingData["LimitProcessorFeatures"] = cp.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// NUMA processor limits need WS2012 or later, a non-negative integer, a powered-off VM and
        /// a value inside the host's allowed range; then the matching processor property is
        /// written.
        /// </summary>
        private bool SetvCPUNumaNodeSetting(CustomProperty cp, HyperVVM hvvm, ref ManagementObject vCPUSettingData)
        {
            if (!hvvm.Scope.IsLaterWS2012)
            {
                CombineNotifyMsg(ref isNeedVMSSupport, ref needVMSSupportItems, cp.Name);
                Debug.Log("The custom property setting is not supported before windows server 2012.Key:{0}", cp.Name);
                return false;
            }

            if (CheckNumberCustomPropertyValue(cp))
            {
                if (hvvm.PowerStatus != PowerStatus.Off)
                {
                    CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, cp.Name);
                    return false;
                }
                if (vCPUSettingData == null)
                {
                    vCPUSettingData = hvvm.GetProcessorSettingDataV2();
                }
                string subtype = hvvm.Scope.IsLaterWS2012 ? HyperVConstant.RESOURCESUBTYPE_PROCESSOR_HV : HyperVConstant.RESOURCESUBTYPE_PROCESSOR;
                // This switch compares the raw property name case-sensitively, unlike the
                // lowercased key used to reach this handler.
                switch (cp.Name)
                {
                    case HyperVConstant.CP_VM_VCPU_NUMA_MAXNODE:
                        if (CheckRangeCustomPropertyValue(cp, hvvm, subtype, HyperVConstant.WMIP_PRASD_MAXNUMANODESPERSOCKET))
                        {
                            vCPUSettingData[HyperVConstant.WMIP_PRASD_MAXNUMANODESPERSOCKET] = cp.Value;
                            return true;
                        }
                        break;
                    case HyperVConstant.CP_VM_VCPU_NUMA_MAXPROCESSOR:
                        if (CheckRangeCustomPropertyValue(cp, hvvm, subtype, HyperVConstant.WMIP_PRASD_MAXPROCESSORSPERNUMANODE))
                        {
                            vCPUSettingData[HyperVConstant.WMIP_PRASD_MAXPROCESSORSPERNUMANODE] = cp.Value;
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Same checks as the processor NUMA handler, writing the maximum memory blocks per NUMA
        /// node into the VM's memory setting object.
        /// </summary>
        private bool SetvCPUNumaNodeMemorySetting(CustomProperty cp, HyperVVM hvvm, ref ManagementObject vMemorySettingData)
        {
            if (!hvvm.Scope.IsLaterWS2012)
            {
                CombineNotifyMsg(ref isNeedVMSSupport, ref needVMSSupportItems, cp.Name);
                Debug.Log("The custom property setting is not supported before windows server 2012.Key:{0}", cp.Name);
                return false;
            }

            if (CheckNumberCustomPropertyValue(cp))
            {
                if (hvvm.PowerStatus != PowerStatus.Off)
                {
                    CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, cp.Name);
                    return false;
                }

                if (vMemorySettingData == null)
                {
                    vMemorySettingData = hvvm.GetMemorySettingDataV2();
                }
                string subtype = hvvm.Scope.IsLaterWS2012 ? HyperVConstant.RESOURCESUBTYPE_MEMORY_HV : HyperVConstant.RESOURCESUBTYPE_MEMORY;

                if (CheckRangeCustomPropertyValue(cp, hvvm, subtype, HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE))
                {
                    vMemorySettingData[HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE] = cp.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Boot order can be changed only for a generation 1 VM that is off; a generation 2 VM is
        /// reported under the generation-1-only warning. The chosen device is moved to the front of
        /// the existing boot order array.
        /// </summary>
        private bool SetBootOrderFirst(CustomProperty cp, HyperVVM hvvm, Type type, ref ManagementObject settingData)
        {
            if (CheckEnumCustomPropertyValue(cp, type))
            {
                if (hvvm.IsGeneration2)
                {
                    CombineNotifyMsg(ref isNeedG1, ref needG1Items, cp.Name);
                    Debug.Log("The custom property setting to G2 vm is not supported. ({0} = {1})", cp.Name, cp.Value);
                    return false;
                }
                if (hvvm.PowerStatus != PowerStatus.Off)
                {
                    CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, cp.Name);
                    return false;
                }
                if (settingData == null)
                {
                    settingData = hvvm.Scope.GetSystemSettingData(hvvm.CSPath);
                }

                ushort[] oldOrder = (ushort[])settingData[HyperVConstant.WMIP_VS_BOOTORDER];
                settingData[HyperVConstant.WMIP_VS_BOOTORDER] = GetBootOrderChangedValue(cp.Value, oldOrder);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves entries equal to the chosen device to the front and keeps the rest in order, so
        /// [0, 1, 2, 3] with 2 gives [2, 0, 1, 3]. A device not in the array leaves the order
        /// unchanged. Name parsing ignores case.
        /// </summary>
        private ushort[] GetBootOrderChangedValue(string value, ushort[] order)
        {
            ushort v = (ushort)(BootOrder)Enum.Parse(typeof(BootOrder), value,true);
            List<ushort> list = new List<ushort>();
            for (int i = 0; i < order.Length; i++)
            {
                if (order[i].Equals(v))
                {
                    list.Insert(0, order[i]);
                }
                else
                {
                    list.Add(order[i]);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Values containing any digit are refused before parsing, because Enum.Parse also accepts
        /// numeric strings and would let an undefined number through. The remaining text must
        /// parse, ignoring case, into the given enum type.
        /// </summary>
        private bool CheckEnumCustomPropertyValue(CustomProperty property, Type type)
        {
            string value = property.Value;

            Regex regex = new Regex(@"\d+");
            if (regex.Match(value).Success)
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, property.Name);
                Debug.Log("The input value is number. ({0} = {1})", property.Name, property.Value);
                return false;
            }
            
            try 
            { 
                Enum.Parse(type, value, true);
            }
            catch
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, property.Name);
                Debug.Log("The input value of custom property is wrong. ({0} = {1})", property.Name, value);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On WS2012R2 and later the enum's integer value is shifted up by 2, so 1 becomes 3; older
        /// hosts take it as is.
        /// </summary>
        private int GetReallyActionValue(CustomProperty property, HyperVVM hvvm)
        {
            Type eType = GetEnumTypeByCustomPropertyName(property.Name);
            int resultValue = (int)Enum.Parse(eType, property.Value,true);
            if (hvvm.Scope.IsLaterWS2012R2)
            {
                return resultValue + 2;
            }
            return resultValue;
        }

        /// <summary>
        /// Only "True" or "False" in any case pass; anything else is recorded as an incorrect
        /// value.
        /// </summary>
        private bool CheckBoolCustomPropertyValue(CustomProperty cp)
        {
            if (cp.Value.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase) ||
                cp.Value.Equals(Boolean.FalseString, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, cp.Name);
            Debug.Log("The value of custom property is wrong. ({0} = {1})", cp.Name, cp.Value);
            return false;
        }

        /// <summary>
        /// Accepts any non-negative int, including 0; text that does not parse or overflows int,
        /// and negative numbers, are recorded as incorrect values.
        /// </summary>
        private bool CheckNumberCustomPropertyValue(CustomProperty property)
        {
            int v = 0;
            try
            {
                v = int.Parse(property.Value);
            }
            catch
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, property.Name);
                Debug.Log("The format of custom property value is wrong. ({0} = {1})", property.Name, property.Value);
                return false;
            }

            if (v < 0)
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, property.Name);
                Debug.Log("The value is less than 0. ({0} = {1})", property.Name, property.Value);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the value with the host's allowed range for the subtype and WMI property, both
        /// ends inclusive. A missing maximum means no upper bound and a missing minimum means 0.
        /// For memory blocks on WS2016 and later with a generation 1 VM, the fixed constant is the
        /// maximum instead. A range of 1–8 accepts 8 and rejects 9.
        /// </summary>
        private bool CheckRangeCustomPropertyValue(CustomProperty property, HyperVVM hvvm, string subtype, string key)
        {

            if (CheckNumberCustomPropertyValue(property))
            {
                ulong max = 0;
                ulong min = 0;
                using (ManagementObject maxParameter = hvvm.Scope.GetResourceRangeV2(subtype, ValueRange.Maximum))
                {
                    if (maxParameter == null)
                    {
                        max = ulong.MaxValue;
                    }
                    else if (HyperVConstant.WMIP_PRASD_MAXMEMORYBLOCKSPERNUMANODE.Equals(key) && hvvm.Scope.IsLaterWS2016 && !hvvm.IsGeneration2)
                    {
                        max = HyperVConstant.CPPV_VM_VCPU_NUMA_MAXMEMORY_MAXVALUE;
                    }
                    else
                    {
                        max = HyperVWMIBase.GetValue<ulong>(maxParameter, key);
                    }
                }

                using (ManagementObject minParameter = hvvm.Scope.GetResourceRangeV2(subtype, ValueRange.Minimum))
                {
                    if (minParameter == null)
                    {
                        min = ulong.MinValue;
                    }
                    else
                    {
                        min = HyperVWMIBase.GetValue<ulong>(minParameter, key);
                    }
                }
                ulong value = ulong.Parse(property.Value);
                if (value >= min && value <= max)
                {
                    return true;
                }
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, property.Name);
                Debug.Log("Input value({0}) is out of range.(Range:{1}～{2})", property.Name, min, max);
            }
            return false;
        }

        /// <summary>
        /// Maps the custom property name to its WMI property and writes the value into the system
        /// setting object, fetching it on first use. If fetching fails, the user gets a detail
        /// warning and false is returned, so the property is not saved.
        /// </summary>
        private bool SetCustomPropertyToSettingData(string key, object value, HyperVVM hvvm, ref ManagementObject globalSettingData)
        {
            string propertyName = GetWMIPropertyNameByCustomPropertyName(key);
            if (globalSettingData == null)
            {
                try
                {
                    globalSettingData = hvvm.Scope.GetSettingData(hvvm.CSPath);
                }
                catch (Exception e)
                {
                    NotifyMessage(EventHistoryLevel.DetailWarning, string.Format(Resources.MSG_NOT_FOUND_VMSETTING, hvvm.ElementName));
                    Debug.Log("Custom property setting ({0} = {1}) is failure. Error:{2}", propertyName, value, e.Message);
                    return false;
                }
            }
            globalSettingData[propertyName] = value;
            return true;
        }

        /// <summary>
        /// Exact lowercase match; any other spelling returns null.
        /// </summary>
        private Type GetEnumTypeByCustomPropertyName(string key)
        {
            Type type = null;
            switch (key)
            {
                case "vm.startup.action":
                    type = typeof(AutomaticStartupAction);
                    break;
                case "vm.shutdown.action":
                    type = typeof(AutomaticShutdownAction);
                    break;
            }
            return type;
        }

        /// <summary>
        /// Lowercases the key before matching and maps the three startup/shutdown keys to their WMI
        /// property names; any other key gives null.
        /// </summary>
        private string GetWMIPropertyNameByCustomPropertyName(string key)
        {
            string propertyName = null;
            switch (key.ToLower())
            {
                case "vm.startup.action":
                    propertyName = "AutomaticStartupAction";
                    break;
                case "vm.shutdown.action":
                    propertyName = "AutomaticShutdownAction";
                    break;
                case "vm.startup.delaytime":
                    propertyName = "AutomaticStartupActionDelay";
                    break;
            }
            return propertyName;
        }

        /// <summary>
        /// Applies a whole system setting object in one call and waits on the status.
        /// </summary>
        private void ModifyVirtualSystemSettingData(ManagementObject settingData, HyperVVM hvvm)
        {
            uint sts = hvvm.Scope.ModifySystemSettings(settingData, hvvm.CSPath, out job);
            WaitForJobCompleted(sts);
        }

        /// <summary>
        /// The legacy NIC property must have the exact value "1". Hosts older than Windows Server
        /// 2008 R2 only log a warning, while generation 2 VMs on WS2012R2 and later are reported
        /// under the generation-1-only warning.
        /// </summary>
        private bool CheckVNicLegacyInput(CustomProperty legacyProperty, HyperVVM vm)
        {
            if (legacyProperty == null || string.IsNullOrEmpty(legacyProperty.Name) || string.IsNullOrEmpty(legacyProperty.Value))
            {
                Warning.Log("Invalid legacy network setting is inputed.({0} = {1})", legacyProperty.Name, legacyProperty.Value);
                return false;
            }

            if (!legacyProperty.Value.Equals("1"))
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, legacyProperty.Name);
                Warning.Log("The input value of legacy network setting is wrong.({0} = {1})", legacyProperty.Name, legacyProperty.Value);
                return false;
            }

            if (vm.Scope.CurrentOSVersion < HyperVConstant.MicrosoftHyperXVersion.WindowsServer2008R2)
            {
                Warning.Log("Legacy network setting is not supported before windows server 2008 R2.");
                return false;
            }

            if (vm.Scope.IsLaterWS2012R2 && vm.IsGeneration2)
            {
                CombineNotifyMsg(ref isNeedG1, ref needG1Items, legacyProperty.Name);
                Warning.Log("Legacy network adapter is not supported in Generation 2 VM.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any existing emulated NIC counts as an existing legacy adapter, so no second one is
        /// added; a VM that is not off is reported under the power-off warning.
        /// </summary>
        private bool CheckVNicLegacyAdd(CustomProperty legacyProperty, HyperVVM vm)
        {
            if (vm.EmulatedNICList.Count > 0)
            {
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_VM_HAS_LEGACY_NIC, vm.ElementName, legacyProperty.Name));
                Warning.Log("The legacy network is existed in specified vm. ({0} = {1})", legacyProperty.Name, legacyProperty.Value);
                return false;
            }
            if (vm.PowerStatus != PowerStatus.Off)
            {
                CombineNotifyMsg(ref isNeedPowerOff, ref needPowerOffItems, legacyProperty.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refuses replica VMs when a machine is tracked, hosts before WS2012R2, and values other
        /// than the true/false constants in any case. For an indexed key the index must parse and
        /// not exceed CPPV_VM_DEVICE_PROTECTED_MAX; these two failures are only logged. An index of
        /// 0 or below passes here but selects no NIC later.
        /// </summary>
        private bool CheckvNICDeviceProtected(CustomProperty protectedProperty, HyperVVM hvvm)
        {
            if (Machine != null)
            {
                if ((HyperVConstant.VM_SUBTYPE.MasterReplica & Machine.MachineSubType) == HyperVConstant.VM_SUBTYPE.MasterReplica
                    || (HyperVConstant.VM_SUBTYPE.ReplicaWithSnapshot & Machine.MachineSubType) == HyperVConstant.VM_SUBTYPE.ReplicaWithSnapshot)
                {
                    NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_OPERATION_NOT_SUPPORTED_ON_REPLICA_VM, hvvm.ElementName));
                    Debug.Log("The protected vNIC setting can not be used to MasterReplica machine. ({0} = {1})", protectedProperty.Name, protectedProperty.Value);
                    return false;
                }
            }

            if (!hvvm.Scope.IsLaterWS2012R2)
            {
                CombineNotifyMsg(ref isNeedVMSSupport, ref needVMSSupportItems, protectedProperty.Name);
                Debug.Log("The setting is not supported before windows server 2012 R2. ({0} = {1})", protectedProperty.Name, protectedProperty.Value);
                return false;
            }
            if (!(protectedProperty.Value.Equals(HyperVConstant.CPPV_VM_VNIC_DEVICE_PROTECTED_TRUE, StringComparison.OrdinalIgnoreCase)
                || protectedProperty.Value.Equals(HyperVConstant.CPPV_VM_VNIC_DEVICE_PROTECTED_FALSE, StringComparison.OrdinalIgnoreCase)))
            {
                CombineNotifyMsg(ref isValueIncorrect, ref valueIncorrectItems, protectedProperty.Name);
                Debug.Log("The setting value is not correct. ({0} = {1})", protectedProperty.Name, protectedProperty.Value);
                return false;
            }

            string[] key = protectedProperty.Name.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
            if (key.Length > 1)
            {
                int index = 0;
                try
                {
                    index = int.Parse(key[1]);
                }
                catch
                {
                    Debug.Log("The setting key's format is wrong.(Key: {0})", protectedProperty.Name);
                    return false;
                }
                if (index > HyperVConstant.CPPV_VM_DEVICE_PROTECTED_MAX)
                {
                    Debug.Log("The setting key's index is greater than {0}. (Key: {1})", HyperVConstant.CPPV_VM_DEVICE_PROTECTED_MAX, protectedProperty.Name);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An index already in the dictionary just takes the new value, so the last entry for a NIC
        /// wins; otherwise the NIC is fetched by index and added only if it exists.
        /// </summary>
        private void SetvNICProtectedSettingData(int index, string value, HyperVVM hvvm, ref Dictionary<int, ManagementObject> vNICs)
        {
            if (vNICs.ContainsKey(index) && vNICs[index] != null)
            {
                vNICs[index][HyperVConstant.WMIP_VS_CLUSTERMONITORED] = value;
                return;
            }
            ManagementObject vNetCard = GetvNICByIndex(index, hvvm);
            if (vNetCard != null)
            {
                vNetCard[HyperVConstant.WMIP_VS_CLUSTERMONITORED] = value;
                vNICs.Add(index, vNetCard);
            }
        }

        /// <summary>
        /// Indexes are 1-based into the cached NIC list: index 1 returns the first NIC, and 0 or
        /// anything above the count returns null. The list is read once per instance, using the V2
        /// query on WS2012 and later.
        /// </summary>
        private ManagementObject GetvNICByIndex(int index, HyperVVM hvvm)
        {
            if (nicList == null)
            {
                nicList = new List<ManagementObject>();
                if (hvvm.Scope.IsLaterWS2012)
                {
                    nicList.AddRange(hvvm.GetEthernetListInV2());
                }
                else
                {
                    nicList.AddRange(hvvm.GetEthernetList());
                }
            }
            if (nicList != null && index > 0 && index <= nicList.Count)
            {
                return nicList[index - 1];
            }
            return null;
        }

        /// <summary>
        /// Raises the flag and appends the name, separating entries with ", ", so "a" then "b"
        /// gives "a, b"; repeated names are kept.
        /// </summary>
        private void CombineNotifyMsg(ref bool flag, ref string orgStr, string addStr)
        {
            flag = true;
            if (String.IsNullOrEmpty(orgStr))
            {
                orgStr = addStr;
            }
            else
            {
                orgStr = orgStr + ", " + addStr;
            }
        }
    }
}
