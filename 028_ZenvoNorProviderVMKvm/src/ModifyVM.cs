/*
 * Applies a requested machine profile to an existing KVM domain: renaming it, changing CPU,
 * memory, NICs, disks, CD drives and CD media, and then writing the resulting state back to the
 * CMDB. WorkerImpl first locates the domain and runs the Analyze methods. These sort each profile
 * entry into per-action list fields and throw on power-state or capability conflicts before
 * anything is changed. Changes the connection cannot hot-plug are written into the domain XML and
 * committed, and those lists are cleared. The later Modify methods apply what remains to the live
 * domain, and CollectVM refreshes the domain and records the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ZenvoNor.Model;
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// Each instance handles one machine and one profile, because the list fields accumulate
    /// requests and are never reset between runs.
    /// </summary>
    public class ModifyVM : KvmMachineOperation, IModifyVM
    {
        /// <summary>
        /// Key and fallback passed to KvmOperation.GetTimeout. The constructor multiplies the
        /// returned seconds by 1000, so a result of 300 becomes 300000 ms.
        /// </summary>
        static readonly string KEY_TIMEOUT = "ModifyTimeout";
        static readonly int defaultTimeout = 300; // sec

        /// <summary>
        /// Holds the machine passed to the constructor until CollectVM replaces it with the model
        /// converted from the refreshed domain. After a successful run, VM therefore reflects the
        /// modified state.
        /// </summary>
        private ZenvoNor.Model.Machine vm;
        public ZenvoNor.Model.Machine VM
        {
            get { return vm; }
        }

        /// <summary>
        /// Null makes WorkerImpl stop right after locating the domain, without modifying anything.
        /// </summary>
        private ZenvoNor.Model.MachineProfile machineprofile;
        public ZenvoNor.Model.MachineProfile MachineProfile
        {
            get { return machineprofile; }
        }

        /// <summary>
        /// Filled with Create requests by AnalyzeNIC. SetNicXml empties it when hot add is
        /// unsupported, because those NICs then go into the XML instead. Otherwise ModifyNic adds
        /// the NICs live.
        /// </summary>
        List<ZenvoNor.Model.NetworkProfile> AddNicList = new List<ZenvoNor.Model.NetworkProfile>();
        /// <summary>
        /// Captured before SetNicXml may clear AddNicList, so the duplicate MAC checks still run
        /// when NICs were added through the XML.
        /// </summary>
        bool nicAdded = false;
        /// <summary>
        /// Delete requests; like AddNicList, this list is emptied by SetNicXml when hot removal is
        /// unsupported.
        /// </summary>
        List<ZenvoNor.Model.NetworkProfile> RemoveNicList = new List<ZenvoNor.Model.NetworkProfile>();
        /// <summary>
        /// NICs whose network or port group must change; emptied by SetNicXml when hot reconnect is
        /// unsupported.
        /// </summary>
        List<ZenvoNor.Model.NetworkProfile> ModifyNicList = new List<ZenvoNor.Model.NetworkProfile>();
        /// <summary>
        /// NICs that only need their link state set, from Modify, Connect and Disconnect requests;
        /// these are always applied live by ModifyNic.
        /// </summary>
        List<ZenvoNor.Model.NetworkProfile> ModifyLinkNicList = new List<ZenvoNor.Model.NetworkProfile>();
        /// <summary>
        /// Keyed by NIC address. A duplicate key makes Add throw, which CheckBandwidth catches, so
        /// only the first bandwidth request per address is kept.
        /// </summary>
        Dictionary<string, Provider.VM.Kvm.Libvirt.Bandwidth[]> BandwidthList = new Dictionary<string, Libvirt.Bandwidth[]>();

        /// <summary>
        /// Holds Create and Connect disk requests, both handed to AddStorage under the storage
        /// lock.
        /// </summary>
        List<ZenvoNor.Model.StorageProfile> AddStorageList = new List<StorageProfile>();
        /// <summary>
        /// Disks whose volumes are deleted. DeleteDiskList receives the matching CMDB partition in
        /// the same step, and CollectVM removes those records.
        /// </summary>
        List<ZenvoNor.Model.StorageProfile> RemoveStorageList = new List<StorageProfile>();
        List<ZenvoNor.Model.DiskPartition> DeleteDiskList = new List<DiskPartition>();
        /// <summary>
        /// Disks detached without deleting the volume, from Disconnect requests or from Delete
        /// requests whose path HasStorageProfileRelation reports.
        /// </summary>
        List<ZenvoNor.Model.StorageProfile> DisconnectStorageList = new List<StorageProfile>();
        /// <summary>
        /// Disks to resize to their profile size.
        /// </summary>
        List<ZenvoNor.Model.StorageProfile> ModifyDiskList = new List<StorageProfile>();
        List<ZenvoNor.Model.StorageProfile> AddCdList = new List<StorageProfile>();
        List<ZenvoNor.Model.StorageProfile> RemoveCdList = new List<StorageProfile>();
        List<ZenvoNor.Model.StorageProfile> ModifyCdList = new List<StorageProfile>();
        /// <summary>
        /// Virtual disks whose TotalIops is already set to the new limit by CheckIops.
        /// </summary>
        List<Libvirt.LibvirtVDisk> ModifyIopsList = new List<Libvirt.LibvirtVDisk>();

        public ModifyVM(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm,
                        ZenvoNor.Model.MachineProfile machineProfile)
            : base(manager, vm, KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)  // Timeout is set in mill second unit.
        {
            this.vm = vm;
            this.machineprofile = machineProfile;
        }

        /// <summary>
        /// All analysis and validation runs before the first change, so a rejected request throws
        /// while the domain is still untouched. SetNicXml must run before CommitXml so that its XML
        /// edits are included.
        /// </summary>
        protected override void WorkerImpl()
        {
            CheckVM();
            // Loads the domain that Domain exposes; every later step reads it.
            SearchVM(Libvirt.RequiredDomainInfo.Modify);
            ProgressPercentage = 10;
            if (machineprofile == null)	// none specified for license check.
            {
                return;
            }
            SetName();
            SetCpuNum(machineprofile.CpuProfile, Domain);
            SetCpuTopology(machineprofile, Domain);
            SetMemory();
            AnalyzeNIC();
            AnalyzeStorage();
            ProgressPercentage = 20;
            nicAdded = AddNicList.Count > 0;
            SetNicXml();
            // Commits the XML edits from the rename, CPU, memory and NIC steps above. The live
            // NIC, storage and CD changes that follow act on the domain afterwards.
            Domain.CommitXml();
            if (nicAdded)
            {
                // Checks the MACs of newly defined NICs against other machines as soon as the XML
                // is committed; CollectVM repeats the check after the refresh.
                CheckDuplicateMacAddress(Domain, VM.Identifier);
            }

            // CPU tuning runs after the commit, so it is not part of the committed XML edits.
            SetCpuTune();

            ModifyNic();
            ModifyStorage();
            ModifyCdDrive();
            ModifyCdMount();
            CollectVM();
            ProgressPercentage = 90;
        }

        #region ModifyVM

        /// <summary>
        /// Renames only for a Modify request whose name is non-empty and differs from the domain's
        /// current name. The new name is checked for validity and for uniqueness on the connection
        /// before SetName.
        /// </summary>
        private void SetName()
        {
            if (machineprofile.ComputerSystemProfile == null)
            {
                return;
            }
            ComputerSystemProfile csProf = machineprofile.ComputerSystemProfile;
            KvmOperation.TraceAll.Log("Profile:{0} {1}", csProf.Request, csProf.Name);
            if (csProf.Request == ProfileRequest.Modify)
            {
                string name = csProf.Name;
                // MachineName not change, no need to correct, wait CMDB to correct it.
                if (string.IsNullOrEmpty(name) == false && name.Equals(Domain.Name) == false)
                {
                    string vmname = name;
                    KvmOperation.Debug.Log("Name:{0} -> {1}", Domain.Name, name);
                    CheckValidVMName(vmname);
                    CheckDuplicateVMName(vmname, Connection);
                    Domain.SetName(vmname);
                }
                else
                {
                    KvmOperation.TraceAll.Log("No Name modification.");
                }
            }
        }

        /// <summary>
        /// Treats a CPU profile as specified only for Modify requests, so CPU profiles with any
        /// other request are ignored by the CPU steps.
        /// </summary>
        protected override bool IsCpuProfileSpecified(ResourceAllocationBase profile)
        {
            return profile != null && profile.Request == ProfileRequest.Modify;
        }

        /// <summary>
        /// Changes memory only for a Modify request; a null profile or any other request leaves
        /// memory as it is.
        /// </summary>
        private void SetMemory()
        {
            if (machineprofile.MemoryProfile == null || machineprofile.MemoryProfile.Request != ProfileRequest.Modify)
            {
                return;
            }
            SetMemory(machineprofile.MemoryProfile, Domain);
        }

        /// <summary>
        /// Only Public networks are considered. After sorting the requests, the bulk checks throw
        /// when the power state or the connection's capabilities cannot support the collected
        /// changes.
        /// </summary>
        private void AnalyzeNIC()
        {
            if (machineprofile.NetworkProfiles == null)
            {
                return;
            }
            foreach (NetworkProfile net in machineprofile.NetworkProfiles)
            {
                KvmOperation.TraceAll.Log("NIC Profile: {0}, {1}, {2}, {3}, {4}",
                                          net.Request, net.IndexId, net.Address, net.ConnectedDevice, net.ActiveState);
                if (net.TrafficShapingPolicies != null)
                {
                    // Traffic shaping policies are only logged here; CheckBandwidth and
                    // GetBandwidth turn them into bandwidth settings.
                    net.TrafficShapingPolicies.ToList().ForEach(x =>
                                {
                                    KvmOperation.TraceAll.Log("{0} {1} {2} {3} {4}", x.BandControl, x.Type,
                                                              x.AverageBandwidth, x.PeakBandwidth, x.BurstSize);
                                }
                    );
                }
                if (net.Type != NetworkType.Public)
                {
                    KvmOperation.TraceAll.Log("Invalid Network Type: {0}", net.Type);
                    continue;
                }
                switch (net.Request)
                {
                    case ProfileRequest.Create:
                        // A new NIC must name a network; both null and empty throw.
                        if (String.IsNullOrEmpty(net.ConnectedDevice))
                        {
                            throw new NotSupportedException(Resources.MSG_NIC_NONETWORK_NOT_SUPPORTED);
                        }
                        AddNicList.Add(net);
                        break;
                    case ProfileRequest.Delete:
                        RemoveNicList.Add(net);
                        break;
                    case ProfileRequest.Modify:
                        // Null and empty differ for Modify: null skips the NIC, while an empty
                        // string reaches the next check and throws.
                        if (net.ConnectedDevice == null)
                        {
                            KvmOperation.Trace.Log("Profile network is not set for {0}. Skip.", net.Address);
                            break;	// If Network is null, network modification request will be skipped.
                        }
                        if (String.IsNullOrEmpty(net.ConnectedDevice))
                        {
                            throw new NotSupportedException(Resources.MSG_NIC_NONETWORK_NOT_SUPPORTED);
                        }
                        // Matches the profile to the domain NIC by address, ignoring case.
                        Libvirt.LibvirtVNic nic = Domain.NicList.Find(n => String.Compare(n.Address, net.Address, true) == 0);
                        if (nic == null)
                        {
                            KvmOperation.TraceAll.Log("NIC({0}) not found.", net.Address);
                            break;
                        }
                        // A NIC with a port group is compared against the port group, otherwise
                        // against its network. For example, a NIC on network "a" with no port
                        // group and a profile naming "b" is queued for reconnection.
                        if ((nic.PortGroup == null && nic.Network != net.ConnectedDevice) ||
                            (nic.PortGroup != null && nic.PortGroup != net.ConnectedDevice))
                        {
                            KvmOperation.Trace.Log("NIC({0}):{1}/{2} -> {3}",
                                                   net.Address, nic.Network, nic.PortGroup, net.ConnectedDevice);
                            CheckPortgroup(nic);
                            ModifyNicList.Add(net);
                        }
                        else if (nic.IsDown == net.ActiveState)
                        {
                            KvmOperation.Trace.Log("NIC({0}):ActiveState:{1} -> {2}",
                                                   net.Address, !net.ActiveState, net.ActiveState);
                            ModifyLinkNicList.Add(net);
                        }
                        else
                        {
                            KvmOperation.TraceAll.Log("NIC({0}) is already connected to ({1})",
                                                      net.Address, net.ConnectedDevice);
                            // Network and link already match, so only bandwidth can still differ.
                            CheckBandwidth(net, nic);
                        }
                        break;
                    case ProfileRequest.Connect:
                        // Connect and Disconnect record any bandwidth change and then queue the
                        // link change, which ModifyNic skips when the link is already in the
                        // requested state.
                        CheckBandwidth(net, null);
                        ModifyLinkNicList.Add(net);
                        break;
                    case ProfileRequest.Disconnect:
                        CheckBandwidth(net, null);
                        ModifyLinkNicList.Add(net);
                        break;
                }
            }
            // Adding or removing NICs requires the domain to be OFF unless hot add/remove is
            // supported, and a PENDING domain is always rejected.
            if (AddNicList.Count != 0 || RemoveNicList.Count != 0)
            {
                if ((Domain.PowerStatus != PowerStatus.OFF && Connection.IsHotAddRemoveNicSupported() == false) ||
                    Domain.PowerStatus == PowerStatus.PENDING)
                {
                    throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
                }
            }
            if (ModifyNicList.Count != 0 && Domain.PowerStatus != PowerStatus.OFF && !Connection.IsHotReconnectNicSupported())
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
            }
            // Link-state support is needed for explicit link changes and also for new or
            // reconnected NICs requested as inactive, since those are created with the link down.
            if (ModifyLinkNicList.Count != 0 ||
                (AddNicList.Exists(x => x.ActiveState == false) || ModifyNicList.Exists(x => x.ActiveState == false)))
            {
                if (!Connection.IsLinkStateSupported())
                {
                    throw new NotSupportedException(Resources.MSG_NIC_DISCONNECT_NOT_SUPPORTED);
                }
            }
            // Bandwidth support is required when any added or reconnected NIC carries a Bandwidth
            // traffic shaping policy.
            if (AddNicList.Any(x => x.TrafficShapingPolicies != null && x.TrafficShapingPolicies.Any(y => y.BandControl == BandControlType.Bandwidth)) ||
                ModifyNicList.Any(x => x.TrafficShapingPolicies != null && x.TrafficShapingPolicies.Any(y => y.BandControl == BandControlType.Bandwidth)))
            {
                if (!Connection.IsBandwidthSupported())
                {
                    throw new NotSupportedException(Resources.MSG_NIC_BANDWIDTH_NOT_SUPPORTED);
                }
            }
        }

        /// <summary>
        /// A NIC attached through a port group can only be moved to another network while the
        /// domain is OFF.
        /// </summary>
        private void CheckPortgroup(Libvirt.LibvirtVNic nic)
        {
            if (nic.PortGroup != null && Domain.PowerStatus != PowerStatus.OFF)
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
            }
        }

        /// <summary>
        /// Looks the NIC up by address when none is passed. When GetBandwidth returns null, nothing
        /// is recorded; otherwise the connection must support bandwidth, and the bands are queued
        /// for ModifyNic.
        /// </summary>
        private void CheckBandwidth(NetworkProfile profile, Libvirt.LibvirtVNic nic)
        {
            if (nic == null)
            {
                nic = Domain.NicList.Find(n => String.Compare(n.Address, profile.Address, true) == 0);
            }
            Libvirt.Bandwidth[] bands = GetBandwidth(profile, nic);
            if (bands != null)
            {
                if (!Connection.IsBandwidthSupported())
                {
                    throw new NotSupportedException(Resources.MSG_NIC_BANDWIDTH_NOT_SUPPORTED);
                }
                try
                {
                    BandwidthList.Add(profile.Address, bands);
                }
                catch (ArgumentException)
                {
                    KvmOperation.Error.Log("Duplicate request for {0}.", profile.Address);
                }
            }
        }

        /// <summary>
        /// For each kind of change that the connection cannot apply live, writes it into the domain
        /// XML and clears its list so that ModifyNic will skip it. Supported kinds stay in their
        /// lists for ModifyNic.
        /// </summary>
        private void SetNicXml()
        {
            if (RemoveNicList.Count == 0 && ModifyNicList.Count == 0 && AddNicList.Count == 0)
            {
                return;
            }
            if (!Connection.IsHotAddRemoveNicSupported())
            {
                foreach (ZenvoNor.Model.NetworkProfile n in RemoveNicList)
                {
                    Libvirt.LibvirtVNic net = Domain.NicList.Find(x => String.Compare(n.Address, x.Address, true) == 0);
                    if (net == null)
                    {
                        KvmOperation.TraceAll.Log("NIC({0}) not found.", n.Address);
                        continue;
                    }
                    KvmOperation.Debug.Log("Remove NIC:{0}", n.Address);
                    Domain.SetXmlRemoveNic(n.Address);
                }
                RemoveNicList.RemoveRange(0, RemoveNicList.Count);
            }
            if (!Connection.IsHotReconnectNicSupported())
            {
                foreach (ZenvoNor.Model.NetworkProfile n in ModifyNicList)
                {
                    Libvirt.LibvirtVNic net = Domain.NicList.Find(x => String.Compare(n.Address, x.Address, true) == 0);
                    KvmOperation.Debug.Log("Mod NIC:{0} {1} ActiveState:{2}", n.Address, n.ConnectedDevice, n.ActiveState);
                    // Passes the link state only when it differs from the request, using the same
                    // comparison as AnalyzeNIC.
                    if (net.IsDown == n.ActiveState)
                    {
                        Domain.SetXmlConnectNic(n.Address, GetNetwork(n.ConnectedDevice), !n.ActiveState);
                    }
                    else
                    {
                        Domain.SetXmlConnectNic(n.Address, GetNetwork(n.ConnectedDevice));
                    }
                }
                ModifyNicList.RemoveRange(0, ModifyNicList.Count);
            }
            if (!Connection.IsHotAddRemoveNicSupported())
            {
                foreach (ZenvoNor.Model.NetworkProfile net in AddNicList)
                {
                    KvmOperation.Debug.Log("Add NIC:{0}", net.ConnectedDevice);
                    Domain.SetXmlAddNic(GetNetwork(net.ConnectedDevice), !net.ActiveState);
                }
                AddNicList.RemoveRange(0, AddNicList.Count);
            }
        }

        /// <summary>
        /// Live changes run in this order: removals, link changes, reconnections, bandwidth, then
        /// additions. Each entry is looked up by address, and removals or link changes for NICs
        /// that are no longer present are skipped with a log entry.
        /// </summary>
        private void ModifyNic()
        {
            if (ModifyLinkNicList.Count == 0 && ModifyNicList.Count == 0 &&
                RemoveNicList.Count == 0 && AddNicList.Count == 0 && BandwidthList.Count == 0)
            {
                return;
            }
            foreach (ZenvoNor.Model.NetworkProfile n in RemoveNicList)
            {
                Libvirt.LibvirtVNic net = Domain.NicList.Find(x => String.Compare(n.Address, x.Address, true) == 0);
                if (net == null)
                {
                    KvmOperation.TraceAll.Log("NIC({0}) not found.", n.Address);
                    continue;
                }
                KvmOperation.Debug.Log("Remove NIC:{0}", n.Address);
                Domain.RemoveNic(n.Address);
            }
            foreach (ZenvoNor.Model.NetworkProfile net in ModifyLinkNicList)
            {
                Libvirt.LibvirtVNic n = Domain.NicList.Find(x => String.Compare(net.Address, x.Address, true) == 0);
                if (n == null)
                {
                    KvmOperation.TraceAll.Log("NIC({0}) not found.", net.Address);
                    continue;
                }
                KvmOperation.Debug.Log("Set Link:{0} ActiveState:{1}", net.Address, net.ActiveState);
                // Connect and Disconnect act only when the link is not already in the target
                // state; Modify requests set the link from ActiveState directly.
                if (net.Request == ProfileRequest.Connect)
                {
                    if (!n.IsDown)
                    {
                        KvmOperation.TraceAll.Log("NIC({0}) is already up.", net.Address);
                        continue;
                    }
                    Domain.SetNicLink(net.Address, false);
                }
                else if (net.Request == ProfileRequest.Disconnect)
                {
                    if (n.IsDown)
                    {
                        KvmOperation.TraceAll.Log("NIC({0}) is already down.", net.Address);
                        continue;
                    }
                    Domain.SetNicLink(net.Address, true);
                }
                else
                {
                    Domain.SetNicLink(net.Address, !net.ActiveState);
                }
            }
            foreach (ZenvoNor.Model.NetworkProfile net in ModifyNicList)
            {
                Libvirt.LibvirtVNic n = Domain.NicList.Find(x => String.Compare(net.Address, x.Address, true) == 0);
                KvmOperation.Debug.Log("Mod NIC:{0} {1} ActiveState:{2}", net.Address, net.ConnectedDevice, net.ActiveState);
                Domain.SetConnectNic(net.Address, GetNetwork(net.ConnectedDevice), !net.ActiveState, GetBandwidth(net, n));
            }
            // Applies each queued bandwidth array to the NIC with that address.
            foreach (KeyValuePair<string, Libvirt.Bandwidth[]> net in BandwidthList)
            {
                KvmOperation.Debug.Log("Modifying bandwidth:{0} {1} {2}", net.Key, net.Value[0], net.Value[1]);
                Domain.SetBandwidth(net.Key, net.Value);
            }

            // Added NICs take the open PCI slots in order: with 2 NICs and 3 open slots, the first
            // two slots are used. Fewer slots than NICs throws before any NIC is added.
            var slots = Domain.GetPciOpenSlots();
            if (AddNicList.Count > slots.Count())
            {
                throw new OperationException(Resources.MSG_PCI_FULL);
            }
            int s = 0;
            foreach (ZenvoNor.Model.NetworkProfile net in AddNicList)
            {
                KvmOperation.Debug.Log("Add NIC:{0}", net.ConnectedDevice);
                Domain.AddNic(GetNetwork(net.ConnectedDevice), !net.ActiveState, slots.ElementAt(s++), GetBandwidth(net, null));
            }
        }

        /// <summary>
        /// Resolves the network through the base helper. When the second element of the result is
        /// set, it throws unless the domain or the model machine reports OFF.
        /// </summary>
        private string[] GetNetwork(string name)
        {
            string[] dev = GetNetwork(name, Connection);
            if (dev[1] != null && Domain.PowerStatus != PowerStatus.OFF && vm.PowerStatus != PowerStatus.OFF)
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
            }
            return dev;
        }

        /// <summary>
        /// CD entries are routed to the CD lists. Other disks are sorted by request, with path,
        /// sharing and IOPS checks, and the CMDB partition list is loaded at most once and shared
        /// through the ref parameter. The final checks throw on power-state or throttling
        /// conflicts.
        /// </summary>
        private void AnalyzeStorage()
        {
            if (machineprofile.StorageProfiles == null)
            {
                return;
            }
            List<DiskPartition> diskList = null;
            foreach (var sp in machineprofile.StorageProfiles)
            {
                KvmOperation.TraceAll.Log("Disk Profile: {0}, {1}, {2}MB, Type:[{3}], {4}, {5}, {6}, {7}, {8}, {9}, {10}",
                                          sp.Request, sp.Type, sp.Size, sp.DiskType, sp.Number, sp.Location, sp.Name,
                                          sp.ControllerType, sp.BusNumber, sp.Position, sp.Limit);
                if (sp.Type == StorageType.CompactDisk)
                {
                    switch (sp.Request)
                    {
                        case ProfileRequest.Create:
                            CheckFilePath(Connection, sp.Name);
                            AddCdList.Add(sp);
                            break;
                        case ProfileRequest.Delete:
                            RemoveCdList.Add(sp);
                            break;
                        case ProfileRequest.Modify:
                            // A Modify request for a CD is skipped when IsModified reports no
                            // change, and its image path is checked only when it is kept.
                            if (!IsModified(sp, sp.Name))
                            {
                                break;
                            }
                            CheckFilePath(Connection, sp.Name);
                            ModifyCdList.Add(sp);
                            break;
                    }
                    continue;
                }
                string path = null;
                switch (sp.Request)
                {
                    case ProfileRequest.Create:
                        CheckAddStorageProfile(sp);
                        AddStorageList.Add(sp);
                        break;
                    case ProfileRequest.Connect:
                        CheckDiskAssignment(sp.Name);
                        AddStorageList.Add(sp);
                        break;
                    case ProfileRequest.Delete:
                        // The disk path comes from the domain. When other storage profiles relate
                        // to that path, the disk is only disconnected; otherwise it must not be
                        // shared, and it is queued for volume and record deletion.
                        path = CheckDiffPath(sp);
                        if (HasStorageProfileRelation(path))
                        {
                            DisconnectStorageList.Add(sp);
                        }
                        else
                        {
                            DiskPartition disk = CheckSharedDisk(path, ref diskList);
                            RemoveStorageList.Add(sp);
                            DeleteDiskList.Add(disk);
                        }
                        break;
                    case ProfileRequest.Modify:
                        path = CheckDiffPath(sp);
                        // A resize is queued only when IsModified reports a change for the
                        // resolved path, but the IOPS limit is checked for every Modify request.
                        if (IsModified(sp, path))
                        {
                            CheckSharedDisk(path, ref diskList);
                            ModifyDiskList.Add(sp);
                        }
                        CheckIops(sp);
                        break;
                    case ProfileRequest.Disconnect:
                        CheckDiffPath(sp);
                        DisconnectStorageList.Add(sp);
                        break;
                }
            }
            // While the domain is not OFF, this rejects CD add or remove, any resize, and any disk
            // add, remove or disconnect when hot plug is unsupported, the domain is PENDING, or a
            // Virtio controller is involved. CD media changes are not part of this check.
            if (Domain.PowerStatus != PowerStatus.OFF &&
                (AddCdList.Count != 0 || RemoveCdList.Count != 0 ||
                 (ModifyDiskList.Count != 0 ||
                  ((AddStorageList.Count != 0 || RemoveStorageList.Count != 0 || DisconnectStorageList.Count != 0) &&
                  (Connection.IsHotAddRemoveDiskSupported() == false || Domain.PowerStatus == PowerStatus.PENDING ||
                  AddStorageList.Any(x => x.ControllerType == ControllerType.Virtio) ||
                  RemoveStorageList.Any(x => x.ControllerType == ControllerType.Virtio) ||
                  DisconnectStorageList.Any(x => x.ControllerType == ControllerType.Virtio))))))
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
            }
            // New disks with a non-zero IOPS limit need I/O throttling support.
            if (AddStorageList.Any(x => x.Limit != 0) && !Connection.IsIOThrottlingSupported())
            {
                throw new NotSupportedException(Resources.MSG_DISK_IOPS_NOT_SUPPORTED);
            }
        }

        /// <summary>
        /// Asks the domain which path sits at the profile's device position. No path throws; a path
        /// different from the profile name is only logged, and the returned path is used from then
        /// on.
        /// </summary>
        private string CheckDiffPath(ZenvoNor.Model.StorageProfile profile)
        {
            Libvirt.LibvirtVDisk vdisk = Converter.ToVDisk(profile);
            string path = Domain.GetPath(vdisk);
            if (path == null)
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_NOT_FOUND_DEVICE, vdisk));
            }
            if (path != profile.Name)
            {
                KvmOperation.Debug.Log("Specified disk({0}) is not assigned to vm. Operation will be executed on disk({1}).",
                                       profile.Name, path);
            }
            return path;
        }

        /// <summary>
        /// Loads the partition list on the first call and reuses it on later calls. A disk that
        /// IsShared reports as attached to another machine throws, with that machine's name in the
        /// message.
        /// </summary>
        private DiskPartition CheckSharedDisk(string path, ref List<DiskPartition> diskList)
        {
            if (diskList == null)
            {
                diskList = DaoUtility.GetDiskPartitions(Machine);
            }
            DiskPartition disk = diskList.FirstOrDefault(x => x.Name.Equals(path));
            Model.Machine v = null;
            if (IsShared(disk, out v))
            {
                throw new SystemProvisioning.Provider.OperationException(string.Format(Resources.MSG_DISK_SHARED, disk.Name, v.Name));
            }
            return disk;
        }

        /// <summary>
        /// Queues an IOPS change only when the limit differs from the domain's current value. For
        /// example, a limit of 500 against a current value of 0 queues a vdisk with TotalIops 500,
        /// provided throttling is supported.
        /// </summary>
        private void CheckIops(ZenvoNor.Model.StorageProfile profile)
        {
            Libvirt.LibvirtVDisk vdisk = Converter.ToVDisk(profile);
            long iops = Domain.GetIops(vdisk);
            if (profile.Limit != iops)
            {
                if (!Connection.IsIOThrottlingSupported())
                {
                    throw new NotSupportedException(Resources.MSG_DISK_IOPS_NOT_SUPPORTED);
                }
                KvmOperation.Debug.Log("iops:{0} -> limit:{1}", iops, profile.Limit);
                vdisk.TotalIops = profile.Limit;
                ModifyIopsList.Add(vdisk);
            }
        }

        /// <summary>
        /// Disconnects and IOPS changes run without locks. Deletions, resizes and additions run
        /// while holding the semaphore, the storage mutex and the cancel lock, with node disk
        /// information refreshed before and after. The finally block releases the semaphore even if
        /// a step throws.
        /// </summary>
        private void ModifyStorage()
        {
            foreach (ZenvoNor.Model.StorageProfile d in DisconnectStorageList)
            {
                NotifyMessage(ZenvoNor.EventHistoryLevel.Info, string.Format(Resources.MSG_DISCONNECT_DISK, Domain.Name, d.Name));
                KvmOperation.Debug.Log("Disconnect disk:{0}", d.Name);
                // With hot plug support the disk is detached from the running domain; otherwise it
                // is removed as a device.
                if (Connection.IsHotAddRemoveDiskSupported())
                {
                    Domain.DetachDevice(Converter.ToVDisk(d));
                }
                else
                {
                    Domain.RemoveDevice(Converter.ToVDisk(d));
                }
            }
            foreach (Libvirt.LibvirtVDisk vd in ModifyIopsList)
            {
                KvmOperation.Trace.Log("Modifying iops {0} {1}", vd.TotalIops, vd);
                Domain.SetIops(vd);
            }
            if (RemoveStorageList.Count == 0 && ModifyDiskList.Count == 0 && AddStorageList.Count == 0)
            {
                return;
            }
            WaitForSemaphore();
            try
            {
                PreLock();
                lock (KvmMutex.Storage)
                {
                    PostLock();
                    lock (base.CancelLock)
                    {
                        Connection.UpdateNode(Libvirt.RequiredNodeInfo.Disk);
                        foreach (ZenvoNor.Model.StorageProfile d in RemoveStorageList)
                        {
                            KvmOperation.Debug.Log("Delete disk:{0}", d.Name);
                            if (Connection.IsHotAddRemoveDiskSupported())
                            {
                                Domain.DeleteVolumeOnline(Converter.ToVDisk(d));
                            }
                            else
                            {
                                Domain.DeleteVolume(Converter.ToVDisk(d));
                            }
                        }
                        foreach (ZenvoNor.Model.StorageProfile d in ModifyDiskList)
                        {
                            KvmOperation.Trace.Log("Resizing {0} {1}", d.Name, d.Size);
                            Connection.ResizeVolume(d.Name, Converter.ToCapacity(d));
                        }
                        AddStorage(AddStorageList, Connection, Domain, null);
                        Connection.UpdateNode(Libvirt.RequiredNodeInfo.Disk);
                    }
                }
            }
            finally
            {
                ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Removes the requested CD drives before adding the new ones.
        /// </summary>
        private void ModifyCdDrive()
        {
            if (RemoveCdList.Count == 0 && AddCdList.Count == 0)
            {
                return;
            }
            foreach (ZenvoNor.Model.StorageProfile d in RemoveCdList)
            {
                KvmOperation.Debug.Log("Remove CD drive.");
                Domain.RemoveDevice(Converter.ToVDisk(d));
            }
            AddCdDrives(AddCdList, Connection, Domain);
        }

        /// <summary>
        /// A null name unmounts the media. Otherwise any mounted media is unmounted first and the
        /// new image is mounted.
        /// </summary>
        private void ModifyCdMount()
        {
            if (ModifyCdList.Count == 0)
            {
                return;
            }
            foreach (var m in ModifyCdList)
            {
                Libvirt.LibvirtVDisk vd = Converter.ToVDisk(m);
                if (m.Name == null)
                {
                    Domain.UnmountCd(vd);
                    continue;
                }
                Libvirt.LibvirtVDisk exist = Domain.GetCd(vd);
                if (exist != null && !String.IsNullOrEmpty(exist.Path))
                {
                    Domain.UnmountCd(vd);
                }
                Domain.MountCd(m.Name, vd);
            }
        }

        /// <summary>
        /// Removes CMDB records of deleted disks, refreshes the domain, repeats the MAC check, and
        /// sets the CPU share when cputune is unsupported. It then updates the CMDB from the
        /// difference between the stored and the current machine.
        /// </summary>
        private void CollectVM()
        {
            KvmOperation.TraceAll.Log("Start Update");
            DeleteFileFromCmdb(DeleteDiskList);
            Domain.Update(Libvirt.RequiredDomainInfo.Collect);
            if (nicAdded)
            {
                CheckDuplicateMacAddress(Domain, Machine.Identifier);
            }
            if (machineprofile.CpuProfile != null && machineprofile.CpuProfile.Request == ProfileRequest.Modify &&
                !Connection.IsCpuTuneSupported())
            {
                Domain.CpuShare = SetCpuShare(machineprofile.CpuProfile);
            }
            // The stored record is read before UpdateVM so that the difference and the preserved
            // sub type come from the state before this run.
            Model.Machine oldVm = DaoUtility.FindById<Model.Machine, ConfigurationManagement.Dao.Machine>(VM.Identifier);
            KvmVMMachine currentVm = KvmVMMachine.Convert(Domain);
            CmdbUtility.UpdateVM(oldVm, currentVm, ZenvoNor.ManagerType.ComputeResource, NotifyMessage);
            currentVm.Model.MachineSubType = oldVm.MachineSubType;		// VM machine sub type will not modified here.
            vm = currentVm.Model;
            // When a custom property is set, it is deleted and re-added under the identifier of
            // the refreshed machine.
            if (appliedCustomProperty != null)
            {
                DaoUtility.DeleteCustomProperty(vm.Identifier);
                appliedCustomProperty.TargetId = vm.Identifier;
                DaoUtility.AddCustomProperty(appliedCustomProperty);
            }
        }

        /// <summary>
        /// Returns the share to store on the domain. When the domain is OFF, it only compares with
        /// the CMDB CPU weight and returns the converted requested value. When running, it applies
        /// the new weight only if the domain's share differs, and otherwise returns the current
        /// share.
        /// </summary>
        private ulong SetCpuShare(ResourceAllocationBase profile)
        {
            ulong specified = Converter.ToKvmCpuShare(profile.Weight);
            if (Domain.PowerStatus == PowerStatus.OFF)
            {
                int cpu_share = GetCpuShare(DaoUtility.GetCpu(Machine));
                if (cpu_share != profile.Weight)
                {
                    KvmOperation.Debug.Log("CPU Share value(TALTANOR):{0} -> {1}", cpu_share, profile.Weight);
                    return specified;
                }
                KvmOperation.TraceAll.Log("No CPU Share modification.");
                return specified;
            }
            if (Domain.CpuShare != specified)
            {
                KvmOperation.Debug.Log("CPU Share value(KVM):{0} -> {1}", Domain.CpuShare, specified);
                base.SetCpuShare(profile.Weight);
                return specified;
            }
            KvmOperation.TraceAll.Log("No CPU Share modification.");
            return Domain.CpuShare;
        }

        /// <summary>
        /// Applies CPU tuning only for Modify requests. Without cputune support, it logs a warning
        /// when a non-zero limit was requested and returns. A CPU frequency of 0 also skips the
        /// tuning.
        /// </summary>
        private void SetCpuTune()
        {
            if (machineprofile.CpuProfile == null || machineprofile.CpuProfile.Request != ProfileRequest.Modify)
            {
                return;
            }
            if (!Connection.IsCpuTuneSupported())
            {
                if (machineprofile.CpuProfile.Limit != 0)	// Non TALTANOR requests 0 for no limit.
                {
                    KvmOperation.Warning.Log("CPU Limit is not supported by libvirt version:{0}", Connection.LibVersion);
                }
                return;
            }
            if (Domain.CpuRatedFrequency == 0)
            {
                KvmOperation.Warning.Log("Failed to get cpu frequency. Skip CPU Tuning.");
                return;
            }
            SetCpuTune(machineprofile.CpuProfile, Domain);
        }

        #endregion

    }
}
