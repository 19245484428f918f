/*
 * Describes a virtual machine for placement, either as a single VM bound to its current host
 * (Parent) or as an equivalence group that combines several VMs into one machine. Simulations move
 * it by setting SimulatedParent; IsMoved, IsDistributed and the Estimated*Increment methods
 * compare that simulated host with Parent. For a group, InitEqGroup sums CPU, memory, reservations
 * and capacity over the members, merges their power, OS, management and disk-location state, and
 * makes the host shared by the most members the Parent. Each Estimated*Increment method applies a
 * per-VM rule through EstimatedIncrement, either to this VM or to every group member, and returns
 * the sum.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class VirtualMachinePerformance : MachinePerformance
    {
        /// <summary>
        /// Parent is the host the VM is on now; simulatedParent is where a simulation places it,
        /// and the two start equal for a group.
        /// </summary>
        private HostMachinePerformance parent;
        private HostMachinePerformance simulatedParent;
        private DiskPartition[] diskLocations;

        private bool hasMultipleParents;
        private int activeCost;

        private bool isUnknownLocation;
        private bool isResourceChecked;

        public HostMachinePerformance Parent
        {
            get { return parent; }
        }

        public HostMachinePerformance SimulatedParent
        {
            get { return simulatedParent; }
            set { simulatedParent = value; }
        }

        public DiskPartition[] DiskLocations
        {
            get { return diskLocations; }
            set { diskLocations = value; }
        }

        public Machine PrimaryMachine
        {
            get
            {
                if (this.EqGroup == null)
                {
                    return this.Machine;
                }
                else
                {
                    return (Machine)((this.EqGroup.Count == 0) ? null : this.EqGroup[0]);
                }
            }
        }
        public List<VirtualMachinePerformance> EqGroup { get; set; }
        public List<Machine> EqMachines { get; set; }

        public bool IsEqGroup
        {
            get { return this.EqGroup != null; }
        }
        public bool IsEqMember { get; set; }

        public bool HasMultipleParents
        {
            get { return this.hasMultipleParents; }
        }
        public List<VirtualMachinePerformance> NeGroup { get; set; }
        /// <summary>
        /// True when no two counted VMs of the NeGroup, this one included, share a simulated host.
        /// Members that are neither active nor selected are skipped, as is this VM when it is
        /// itself inactive and unselected. Example: this VM simulated on host A and members on B
        /// and A returns false.
        /// </summary>
        public bool IsDistributed
        {
            get
            {
                if (this.NeGroup == null || this.NeGroup.Count < 1)
                {
                    return true;
                }
                if (this.IsNotActive && this.IsNotSelected)
                {
                    return true;
                }

                // Capacity Count + 1 leaves room for this VM's own host next to one host per
                // member.
                List<System.Guid> parents = new List<Guid>(this.NeGroup.Count + 1);
                if (this.SimulatedParent != null)
                {
                    parents.Add(this.SimulatedParent.MachineId);
                }
                foreach (VirtualMachinePerformance vm in NeGroup)
                {
                    // Matching by MachineId keeps this VM from being compared against its own
                    // entry in the NeGroup.
                    if (vm.MachineId != this.MachineId)
                    {
                        if (vm.IsNotActive && vm.IsNotSelected)
                        {
                            continue;
                        }
                        // Each counted member needs a non-null SimulatedParent at this point.
                        if (parents.Contains(vm.SimulatedParent.MachineId))
                        {
                            return false;
                        }
                        parents.Add(vm.SimulatedParent.MachineId);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A group counts its members, so three members give 3 and an empty group 0; a single VM is
        /// 1.
        /// </summary>
        public int Size
        {
            get
            {
                if (this.EqGroup != null)
                {
                    return this.EqGroup.Count;
                }
                return 1;
            }
        }

        /// <summary>
        /// Host records are compared by reference, so a VM moved back to its own host object reads
        /// as not moved.
        /// </summary>
        public bool IsMoved
        {
            get { return (this.Parent != this.SimulatedParent); }
        }

        public bool IsNotMoved
        {
            get { return (this.Parent == this.SimulatedParent); }
        }

        /// <summary>
        /// A single VM costs its capacity only while active. A group returns the sum of its active
        /// members' capacities, fixed when InitEqGroup ran.
        /// </summary>
        public int ActiveCost
        {
            get
            {
                if (this.EqGroup == null)
                {
                    if (!IsActive)
                    {
                        return 0;
                    }
                    else
                    {
                        return Machine.Capacity;
                    }
                }
                else
                {
                    return this.activeCost;
                }
            }
        }
        /// <summary>
        /// Expresses the VM's load in host-core terms: CpuUsage 50 with 2 vCPUs on a 4-core host
        /// gives 50 * 2 / 4 = 25. A host reporting no cores gets the unscaled product, 100.
        /// </summary>
        public int NormalizedUsage
        {
            get
            {
                if (Parent.CpuCount > 0)
                {
                    return (base.CpuUsage * base.CpuCount) / Parent.CpuCount;
                }
                else
                {
                    return (base.CpuUsage * base.CpuCount);
                }
            }
        }


        /// <summary>
        /// With known disk locations, each one must match a storage of the destination host by
        /// identifier, and the first unmatched location returns false. Without locations, the
        /// answer falls back to whether the current host shares storage with the destination.
        /// </summary>
        public bool IsOnSharedStorage(HostMachinePerformance destHostPerf)
        {
            if (destHostPerf == null)
            {
                return false;
            }
            if (this.diskLocations == null || this.diskLocations.Length == 0)
            {
                // The flag limits the unknown-location trace to once per object.
                if (!this.isUnknownLocation)
                {
                    EngineLogger.Trace5.Log("{0} : unknown location.", this.Machine.Name);
                    this.isUnknownLocation = true;
                }
                return Parent.HasSameStorage(destHostPerf);
            }
            foreach (DiskPartition dl in this.diskLocations)
            {
                bool found = false;
                foreach (StoragePerformance dp in destHostPerf.Storages)
                {
                    if (dl.Identifier == dp.DiskPartition.Identifier)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    EngineLogger.Trace5.Log("datastore is not shared : {0}", dl.Name);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A single VM always has a current host; a null parent throws ArgumentException.
        /// </summary>
        internal VirtualMachinePerformance(Machine machine, HostMachinePerformance parent)
            : base(machine)
        {
            if (parent == null)
            {
                throw new System.ArgumentException();
            }
            this.parent = parent;
            this.EqGroup = null;
            this.EqMachines = null;
            this.IsEqMember = false;
        }

        internal VirtualMachinePerformance(ICollection<VirtualMachinePerformance> vms)
        {
            this.InitEqGroup(vms);
        }

        /// <summary>
        /// Rebuilds this object as a group from vms: totals are reset first, then each member is
        /// folded in and marked IsEqMember. CpuCount is fixed at 1 and CpuUsage collects each
        /// member's CpuCount times CpuUsage, so members (2, 30) and (1, 50) give CpuUsage 110. An
        /// empty collection leaves no parent, an empty name and no locations.
        /// </summary>
        public void InitEqGroup(ICollection<VirtualMachinePerformance> vms)
        {
            if (vms == null)
            {
                throw new System.ArgumentException();
            }

            this.EqGroup = new List<VirtualMachinePerformance>();
            this.EqMachines = new List<Machine>();
            this.CpuCount = 1;                  //vCPUは１コア
            this.CpuUsage = 0;
            this.MemorySize = 0;
            this.MemoryUsage = 0;
            this.ReservedCpuMHz = 0;
            this.ReservedMemorySize = 0;
            this.activeCost = 0;

            this.Machine = new Machine();
            bool bInit = true;
            bool powerUnknown = false;
            bool osUnknown = false;
            List<DiskPartition> locations = new List<DiskPartition>();

            List<string> names = new List<string>(vms.Count);

            this.Machine.ManagedStatus = ManagedStatus.Managed;
            this.Machine.HardwareStatus = HardwareStatus.OK;
            this.Machine.MaintenanceStatus = MaintenanceStatus.NotMaintenance;

            Dictionary<HostMachinePerformance, int> parentCount = new Dictionary<HostMachinePerformance, int>();

            foreach (VirtualMachinePerformance vm in vms)
            {
                // The first member provides identity, type and an initial parent; the parent is
                // replaced later by the most common host.
                if (bInit == true)
                {
                    this.Machine.Identifier = vm.Machine.Identifier;
                    this.Machine.Uuid = vm.Machine.Uuid;
                    this.Machine.Type = vm.Machine.Type;
                    this.parent = vm.Parent;
                    this.simulatedParent = vm.Parent;
                    bInit = false;
                }
                //親HostMachineの偏りをチェック
                parentCount[vm.Parent] = parentCount.ContainsKey(vm.Parent) ? parentCount[vm.Parent] + 1 : 1;

                // One member with CpuCount 0 sets the group count to 0, and from then on CpuUsage
                // is forced to 0 for every later member, so the group's CPU usage ends as 0.
                if (vm.CpuCount == 0)
                {
                    //CpuCountが不明(cmdb)の場合はグループ全体を不明(cmdb)扱い
                    this.CpuCount = 0;
                }
                this.CpuUsage = (this.CpuCount == 0) ? 0 : this.CpuUsage + (vm.CpuCount * vm.CpuUsage);

                // Once a member reports an unknown power or OS status the flag stops further
                // merging, so Unknown stays for the rest of the group.
                if (powerUnknown == false)
                {
                    UpdatePowerStatus(vm.PowerStatus, out powerUnknown);
                }
                if (osUnknown == false)
                {
                    UpdateOsStatus(vm.OperatingSystemStatus, out osUnknown);
                }
                // A -1 memory size or usage in any member makes the total -1, and it stays -1 for
                // later members.
                this.MemorySize = ((vm.MemorySize == -1) || (this.MemorySize == -1)) ? -1 : (this.MemorySize + vm.MemorySize);
                //不明(cmdb)があったら、メモリ使用量不明扱い
                this.MemoryUsage = ((vm.MemoryUsage == -1) || (this.MemoryUsage == -1)) ? -1 : (this.MemoryUsage + vm.MemoryUsage);
                // Reservations count only for active members, while capacity below counts every
                // member.
                this.ReservedCpuMHz += vm.IsActive ? vm.ReservedCpuMHz : 0;        
                this.ReservedMemorySize += vm.IsActive ? vm.ReservedMemorySize : 0;

                names.Add(vm.Name);
                this.Machine.Capacity += vm.Capacity;
                this.activeCost += vm.IsActive ? vm.Capacity : 0;

                if (vm.DiskLocations != null)
                {
                    foreach (DiskPartition location in vm.DiskLocations)
                    {
                        // Duplicate locations, as List.Contains judges them, are added only once.
                        if (!locations.Contains(location))
                        {
                            locations.Add(location);
                        }
                    }
                }
                // One unmanaged, maintenance or faulted member marks the whole group that way.
                if (vm.IsNotManaged)
                {
                    this.Machine.ManagedStatus = ManagedStatus.NotManaged;
                }
                if (vm.IsMaintenance)
                {
                    this.Machine.MaintenanceStatus = MaintenanceStatus.Maintenance;
                }
                if (vm.IsFaulted)
                {
                    this.Machine.HardwareStatus = HardwareStatus.Fault;
                }
                this.EqGroup.Add(vm);
                this.EqMachines.Add(vm.Machine);
                vm.IsEqMember = true;
            }

            // The group's parent is the host with the most members. The strict comparison means
            // that on a tie the host enumerated first by the dictionary wins.
            this.hasMultipleParents = (parentCount.Count > 1);
            int highest = 0;
            foreach (KeyValuePair<HostMachinePerformance, int> kvp in parentCount)
            {
                if (highest < kvp.Value)
                {
                    parent = kvp.Key;
                    highest = kvp.Value;
                }
            }
            simulatedParent = parent;

            // The group name joins member names with "|" in the order of vms.
            this.Machine.Name = String.Join("|", names.ToArray());
            DiskLocations = locations.ToArray();
        }



        /// <summary>
        /// A group counts as reserved when any member is reserved.
        /// </summary>
        public override bool IsReserved
        {
            get
            {
                if (EqGroup == null)
                {
                    return base.IsReserved;
                }
                foreach (VirtualMachinePerformance vm in EqGroup)
                {
                    if (vm.IsReserved)
                    {
                        return true;
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// For a VM seen as not active, raises its status to PoweredOn or Running when the Machine
        /// record reports them. It only ever raises status, and a null Machine leaves everything
        /// unchanged.
        /// </summary>
        internal void ComplementPowerStatus()
        {
            if (this.Machine == null)
            {
                return;
            }

            if (this.IsNotActive)
            {
                if (this.Machine.PowerStatus == PowerStatus.PoweredOn)
                {
                    this.PowerStatus = PowerStatus.PoweredOn;
                }
                if (this.Machine.OperatingSystemStatus == OperatingSystemStatus.Running)
                {
                    this.OperatingSystemStatus = OperatingSystemStatus.Running;
                }
                if ((this.PowerStatus == PowerStatus.PoweredOn) || (this.OperatingSystemStatus == OperatingSystemStatus.Running))
                {
                    EngineLogger.Trace1.Log("complemented : machine={0} power={1} os={2}", this.Machine.Name, this.PowerStatus, this.OperatingSystemStatus);
                }
            }
        }


        /// <summary>
        /// Runs once per object; later calls return without reading again. The values read replace
        /// any reservations already set, including totals summed by InitEqGroup.
        /// </summary>
        public void SetReservedResources()
        {
            if (this.isResourceChecked)
            {
                return;
            }
            int cpu = 0;
            int mem = 0;
            using (MyTransaction tran = MyTransaction.Begin())
            {
                tran.GetPartsReservation(this.Machine, out cpu, out mem);
            }
            this.ReservedCpuMHz = cpu;
            this.ReservedMemorySize = mem;
            this.isResourceChecked = true;

            if (this.ReservedCpuMHz > 0 || this.ReservedMemorySize > 0)
            {
                EngineLogger.Trace1.Log("reserved: {0} cpu={1}MHz mem={2}MB", this.Name, this.ReservedCpuMHz, this.ReservedMemorySize);
            }
        }

        public int EstimatedCostIncrement(HostMachinePerformance destHost)
        {
            return EstimatedIncrement(
                (VirtualMachinePerformance vm) =>
                { return vm.GetEstimatedCostIncrement(destHost); }
            );
        }
        /// <summary>
        /// Cost is zero only when the VM is active by IsActiveOnCmdb and stays on its current host;
        /// every other case adds its full capacity.
        /// </summary>
        private int GetEstimatedCostIncrement(HostMachinePerformance destHost)
        {
            //仮想マシンが起動前の場合は、Altirisに登録されているホストと移動先のホストが異なる場合にコスト増
            return (IsActiveOnCmdb && destHost == Parent) ? 0 : Capacity;
        }

        public int EstimatedCpuIncrement(HostMachinePerformance destHost, TargetCpuRange cpuRange)
        {
            return EstimatedIncrement(
                (VirtualMachinePerformance vm) =>
                { return vm.GetEstimatedCpuIncrement(destHost, cpuRange); }
            );
        }
        /// <summary>
        /// Without actual status, cmdb data decides whether the destination must start the VM. With
        /// actual status, a stopped VM or host also counts as a startup on the destination. A
        /// running VM moving elsewhere adds its own load, e.g. CpuUsage 40 with 2 vCPUs adds 80, or
        /// the startup estimate when it has no actual performance data.
        /// </summary>
        private int GetEstimatedCpuIncrement(HostMachinePerformance destHost, TargetCpuRange cpuRange)
        {
            if (!HasActualStatus)
            {
                //仮想マシンが起動前の場合はCmdbの情報から推定
                //　Altirisに登録されている情報のホストと移動先のホストが異なる場合にCPU使用量増
                //    移動先の仮想マシン適正範囲から下限分のCPU使用量増
                //        #移動先の適正範囲でもっとも悪い値での割合分のCPU使用量増
                if (!IsActiveOnCmdb || !(Parent.IsActive) || destHost != Parent)
                {
                    return destHost.GetCpuIncrementToStartupVM(this, cpuRange);
                }
                return 0;
            }

            //仮想マシンが稼働停止の場合は移動先の適正範囲分のCPU使用量増
            if (!IsActive || !(Parent.IsActive))
            {
                return destHost.GetCpuIncrementToStartupVM(this, cpuRange);
            }

            //移動先が現在のホストと異なる場合は仮想マシンのCPU使用量の割合ぶんCPU使用量増
            //  #移動先のCPU使用量は考慮しない
            if (destHost != Parent)
            {
                if (!this.HasActualPerf)
                {
                    return destHost.GetCpuIncrementToStartupVM(this, cpuRange);
                }
                return base.CpuUsage * base.CpuCount;
            }
            return 0;
        }

        public int EstimatedMemoryIncrement(HostMachinePerformance destHost)
        {
            return EstimatedIncrement(
                (VirtualMachinePerformance vm) =>
                { return vm.GetEstimatedMemoryIncrement(destHost); }
            );
        }
        /// <summary>
        /// Follows the same cases as the CPU rule, with the VM's allocated memory size standing in
        /// for a startup. A running VM that moves adds its memory usage, or its allocated size when
        /// usage is negative.
        /// </summary>
        private int GetEstimatedMemoryIncrement(HostMachinePerformance destHost)
        {
            if (!HasActualStatus)
            {
                //仮想マシンが起動前の場合はAltirisの情報から推定
                //  Altirisに登録されている情報のホストと移動先のホストが異なる場合にメモリ使用量増
                if (!IsActiveOnCmdb || !(Parent.IsActive) || destHost != Parent)
                {
                    return GetMemoryIncrementToStartup();
                }
                return 0;
            }

            //仮想マシンが起動していない場合は割り当てメモリの全量増
            if (!IsActive || !(Parent.IsActive))
            {
                return GetMemoryIncrementToStartup();
            }

            //移動先が現在のホストと異なる場合は仮想マシンのメモリ使用量増
            //  #移動先の仮想マシンメモリ使用量は考慮しない
            if (destHost != Parent)
            {
                if (base.MemoryUsage < 0)
                {
                    return GetMemoryIncrementToStartup();
                }
                return base.MemoryUsage;
            }
            return 0;
        }
        /// <summary>
        /// A non-positive size, including the -1 used for an unknown group total, adds nothing.
        /// </summary>
        private int GetMemoryIncrementToStartup()
        {
            if (this.MemorySize <= 0)
            {
                return 0;
            }
            return this.MemorySize;
        }

        public int EstimatedCpuReservationIncrement(HostMachinePerformance destHost)
        {
            return EstimatedIncrement(
                (VirtualMachinePerformance vm) =>
                { return vm.GetEstimatedCpuReservationIncrement(destHost); }
            );
        }
        /// <summary>
        /// The activity check uses actual status when the VM has it and cmdb data otherwise. The
        /// reservation is added when the VM is inactive, its host is inactive or it moves; staying
        /// on an active host adds nothing.
        /// </summary>
        private int GetEstimatedCpuReservationIncrement(HostMachinePerformance destHost)
        {
            bool active = HasActualStatus ? this.IsActive : this.IsActiveOnCmdb;
            if (!active || !Parent.IsActive || destHost != Parent)
            {
                return this.ReservedCpuMHz;
            }
            return 0;
        }

        public int EstimatedMemoryReservationIncrement(HostMachinePerformance destHost)
        {
            return EstimatedIncrement(
                (VirtualMachinePerformance vm) =>
                { return vm.GetEstimatedMemoryReservationIncrement(destHost); }
            );
        }
        private int GetEstimatedMemoryReservationIncrement(HostMachinePerformance destHost)
        {
            bool active = HasActualStatus ? this.IsActive : this.IsActiveOnCmdb;
            if (!active || !Parent.IsActive || destHost != Parent)
            {
                return this.ReservedMemorySize;
            }
            return 0;
        }

        /// <summary>
        /// For a group each member applies the rule with its own Parent and values, so the group's
        /// combined parent and totals play no part in the sum.
        /// </summary>
        private int EstimatedIncrement(Func<VirtualMachinePerformance, int> getIncrement)
        {
            if (!IsEqGroup)
            {
                return getIncrement(this);
            }
            int increment = 0;
            foreach (VirtualMachinePerformance vm in EqGroup)
            {
                increment += getIncrement(vm);
            }
            return increment;
        }


        /// <summary>
        /// Merges member power status with the precedence Suspended, then PoweredOn, then
        /// PoweredOff: On then Off gives PoweredOn, and Suspended then On stays Suspended. Any
        /// other status sets Unknown and raises detectUnknown.
        /// </summary>
        private void UpdatePowerStatus(PowerStatus nextStatus, out bool detectUnknown)
        {
            detectUnknown = false;
            switch (nextStatus)
            {
            case PowerStatus.PoweredOn:
                if (base.PowerStatus != PowerStatus.Suspended)
                {      // suspended
                    base.PowerStatus = PowerStatus.PoweredOn;
                }
                break;

            case PowerStatus.Suspended:
                base.PowerStatus = PowerStatus.Suspended;
                break;

            case PowerStatus.PoweredOff:
                if (base.PowerStatus != PowerStatus.PoweredOn && base.PowerStatus != PowerStatus.Suspended)
                {
                    base.PowerStatus = PowerStatus.PoweredOff;
                }
                break;

            default:
                detectUnknown = true;
                base.PowerStatus = PowerStatus.Unknown;
                break;
            }
        }

        /// <summary>
        /// Running outranks Stopped, so a Stopped member never overrides an earlier Running one;
        /// any other value sets Unknown and raises detectUnknown.
        /// </summary>
        private void UpdateOsStatus(OperatingSystemStatus nextStatus, out bool detectUnknown)
        {
            detectUnknown = false;
            switch (nextStatus)
            {
                case OperatingSystemStatus.Running:
                    base.OperatingSystemStatus = OperatingSystemStatus.Running;
                    break;

                case OperatingSystemStatus.Stopped:
                    if (base.OperatingSystemStatus != OperatingSystemStatus.Running)
                    {
                        base.OperatingSystemStatus = OperatingSystemStatus.Stopped;
                    }
                    break;

                default:
                    detectUnknown = true;
                    base.OperatingSystemStatus = OperatingSystemStatus.Unknown;
                    break;
            }
        }
    }
}
