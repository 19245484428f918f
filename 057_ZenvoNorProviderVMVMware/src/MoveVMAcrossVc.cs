/*
 * Moves a virtual machine from the vCenter behind Manager to a host and datastore managed by a
 * second vCenter, VirtualManager, in one relocate call. WorkerImpl connects to both vCenters and
 * rejects any whose version ValidateManagerVersion60Under flags. It then resolves the live objects
 * for the source VM and host, and for the destination host, root resource pool, datacenter VM
 * folder and datastore, and stores them in private fields. The helper methods read those fields,
 * so they must be called only after WorkerImpl has filled them. After the relocate finishes, the
 * code reapplies traffic shaping, updates CMDB and records the destination partition.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Move VM across vCenters <see cref="VMwareOperation"/>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
    public class MoveVMAcrossVc : EntityOperation, IMoveVM
    {
        /// <summary>timeout of this operation</summary>
        private const int TIMEOUT = 1800;

        /// <summary>Gets this operation's target machine.</summary>
        public Machine VM { get { return targetVM; } }
        /// <summary>
        /// CMDB record of the VM to move; the live vSphere object for it is held separately in
        /// target.
        /// </summary>
        private Machine targetVM;

        /// <summary>Gets this operation's virtualization manager.</summary>
        public Manager VirtualManager { get; private set; }

        /// <summary>Gets this operation's new virtualization server.</summary>
        public Manager VMServerManager { get { return destEsx; } }
        private Manager destEsx;

        /// <summary>Gets this operation's new virtualization server machine(ESX host).</summary>
        public Machine VMServerMachine { get { return destEsxMachine; } }
        private Machine destEsxMachine;

        /// <summary>Gets this operation's new datastore. can null</summary>
        public DiskPartition Datastore { get { return datastore; } }
        /// <summary>
        /// Null when the caller lets the datastore be recommended; a successful run replaces it
        /// with the partition resolved on the destination host.
        /// </summary>
        private DiskPartition datastore;

        /// <summary>Gets withShutdown</summary>
        public bool WithShutdown { get { return withShutdown; } }
        private bool withShutdown;

        /// <summary>Gets only systemdisk</summary>
        public bool OnlySystemDisk { get { return false; } }

        /// <summary>
        /// Live VM object; MigrateVirtualMachine reassigns it to the object found through the
        /// destination connection, so later steps work on the moved VM.
        /// </summary>
        private VirtualMachine target;
        private HostSystem srcHostSystem;
        private HostSystem dstHostSystem;
        private ResourcePool dstResourcePool;
        private Datacenter dstDatacenter;
        private Datastore dstDatastoreWithVmx;

        /// <summary>Initializes a new instance of the MoveVMAcrossVc class.</summary>
        public MoveVMAcrossVc(Manager manager, Machine vm, Manager anotherManger, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown) : base(manager, VMwareOperation.GetTimeout("Move", TIMEOUT))
        {
            targetVM = vm;
            // VirtualManager is the destination vCenter; the base Manager is the source and is
            // used to find the VM.
            VirtualManager = anotherManger;
            destEsx = vmServerManager;
            destEsxMachine = vmServerMachine;
            this.datastore = datastore;
            this.withShutdown = withShutdown;
        }

        /// <summary>Does operation logic.</summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            Connection conn = GetConnection(Manager);
            // Both ends of the move are checked, and each unsupported version aborts before
            // anything is changed.
            if (conn.ValidateManagerVersion60Under(conn.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }

            Connection peer = GetConnection(VirtualManager);
            if (peer.ValidateManagerVersion60Under(peer.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, peer.ServiceContent.about.version));
            }

            ProgressPercentage = 5;

            target = FindVirtualMachine(conn, targetVM);
            // Refreshed so the power state and host read below are current.
            target.RefreshAll();
            srcHostSystem = target.GetAssociatedHost();
            CheckSourceHostConnection(srcHostSystem);

            dstHostSystem = FindHostSystem(peer, destEsx);
            var dstComputeResource = FindComputeResource(peer, dstHostSystem);
            // RootPool is read on the next line and must be loaded first.
            dstComputeResource.RefreshRootPool();
            dstResourcePool = new ResourcePool(conn, dstComputeResource.RootPool);

            dstDatacenter = Datacenter.GetParentDatacenter(dstHostSystem);
            // Loads VmFolder, which MigrateVirtualMachine uses as the relocate target folder.
            dstDatacenter.RefreshVmFolder();

            // Uses the caller's datastore if one was given, otherwise a recommended one; a null
            // result aborts because the relocate needs a destination datastore.
            dstDatastoreWithVmx = GetDstDatastore(peer);
            if (dstDatastoreWithVmx.IsNull())
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            dstDatastoreWithVmx.RefreshAll();

            ProgressPercentage = 20;

            // Linked or replica VMs are rejected before any power change, so a refused move leaves
            // the VM running.
            ValidateMigration();

            // Shutdown runs only when it was requested and the VM is on. ProgressLimit 40 bounds
            // the progress shown while waiting.
            if (WithShutdown && target.PowerState == VirtualMachinePowerState.poweredOn)
            {
                ProgressLimit = 40;
                DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.Undefined, EventPolicyStatus.PoweringOff);

                // A null task is possible, and the power-state wait below still runs in that case.
                Task task = target.TryShutdownAndPowerOff();
                if (task != null)
                {
                    WaitFor(task, (f) => ExpectedPowerOff(f));
                }
                WaitFor(target, VirtualMachinePowerState.poweredOff);
                target.RefreshPowerState();
                DbUtil.UpdateMachineStatus(VM, PowerStatus.PoweredOff, OperatingSystemStatus.NotRunning);
                ProgressPercentage = 40;
            }

            // A VM still running here, whether no shutdown was requested or none was needed, goes
            // through UnmountUnSharedIso against the destination host.
            if (target.PowerState == VirtualMachinePowerState.poweredOn)
            {
                UnmountUnSharedIso(target, dstHostSystem);
            }

            // Set again so both power branches reach the same progress point.
            ProgressPercentage = 40;

            var profile = DbUtil.GetMachineProfile(VM);
            // The network builder is prepared before the move, but its result is used only after
            // the move, to rebuild traffic shaping on the destination ports.
            var builder = new NetworkDeviceConfigBuilderModel(profile.NetworkProfiles.ToArray(), false, NotifyMessage);
            builder.PrepareObject();

            MigrateVirtualMachine(peer);

            if (builder.SuccessValidate)
            {
                var map = CreateTrafficShapingMapping(target, builder);
                UpdateDvPortTrafficShaping(peer, map);
            }

            // Records the VM under destEsx, using the power and OS status that the shutdown branch
            // may have updated.
            UpdateCmdb();

            // update target datastore info
            datastore = GetDiskPartition(dstDatastoreWithVmx);
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok");
        }

        /// <summary>
        /// Returns the caller's datastore when one was given or when ds is null. Otherwise it looks
        /// up the destination host's partitions by datastore name and takes the first match. An
        /// empty list or any exception leaves the result as the current field value, which is null
        /// on the recommended path.
        /// </summary>
        private DiskPartition GetDiskPartition(Datastore ds)
        {
            if (ds == null || datastore != null)
            {
                return datastore;
            }

            try
            {
                var list = DbUtil.GetPartitions(destEsxMachine, ds.DatastoreInfo.name);
                if (list.Count > 0)
                {
                    return list[0];
                }
            }
            catch (Exception)
            {
                // ignore
            }

            return datastore;
        }

        /// <summary>
        /// An explicit partition is matched by name on the destination vCenter; otherwise
        /// DatastoreRecommender picks one for dstHostSystem and target, which must already be set.
        /// </summary>
        private Datastore GetDstDatastore(Connection conn)
        {
            if (Datastore != null)
            {
                return FindDatastore(conn, Datastore.Name);
            }

            var recommender = new DatastoreRecommender(VMServerMachine, dstHostSystem, target, false, true);
            return recommender.GetRecommendDatastore();
        }

        private void ValidateMigration()
        {
            if (DbUtil.IsDiffVirtualMachine(targetVM))
            {
                throw new OperationException(string.Format(Resource.TaltanorLinkedVM, target.Name));
            }

            if (DbUtil.IsDiffCloneReplica(targetVM))
            {
                throw new OperationException(string.Format(Resource.TaltanorReplicaVM, target.Name));
            }
        }

        /// <summary>
        /// Builds a relocate spec for the destination pool, host and datastore. It adds a
        /// ServiceLocator with the destination vCenter's credentials, instance UUID, SSL thumbprint
        /// and URL, which a relocate needs to reach a different vCenter. It also targets the
        /// destination datacenter's VM folder. ProgressLimit 80 bounds the progress shown during
        /// the wait.
        /// </summary>
        private void MigrateVirtualMachine(Connection peer)
        {
            ProgressLimit = 80;

            var paramTemplate = new ConsolidateRelocateSpec(
                dstResourcePool,
                dstHostSystem,
                dstDatastoreWithVmx,
                target,
                false);

            VMwareOperation.Trace.Log(paramTemplate.ToString());

            var builder = new VirtualMachineRelocateSpecBuilder(paramTemplate);
            var relocateSpec = builder.Create();

            var credential = new ServiceLocatorNamePassword();
            credential.username = peer.User;
            credential.password = peer.Pass;

            relocateSpec.service = new ServiceLocator();
            relocateSpec.service.credential = credential;
            relocateSpec.service.instanceUuid = peer.ServiceContent.about.instanceUuid;
            relocateSpec.service.sslThumbprint = peer.Thumbprint;
            relocateSpec.service.url = peer.Url.ToString();

            relocateSpec.folder = dstDatacenter.VmFolder;

            // Creates a reset spec for each network card, ignoring snapshot devices, and drops
            // cards for which no spec is produced.
            var nicSpecs = target.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>()
                .Select(e => VirtualEthernetCardObject.CreateResetConfigSpec(e))
                .Where(s => s.IsNotNull())
                .ToArray();
            if (nicSpecs.Length > 0)
            {
                // The port backings must be rewritten to the destination switches before the specs
                // become deviceChange, because source switch UUIDs and portgroup keys do not exist
                // on the destination vCenter.
                SwitchToDvSwitch(peer, nicSpecs);
                relocateSpec.deviceChange = nicSpecs;
            }

            var task = target.Relocate(relocateSpec);
            WaitFor(task);

            // After the relocate, the VM exists under the destination vCenter, so it is looked up
            // again there.
            target = FindVirtualMachine(peer, VM);

            ProgressPercentage = 80;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "portgroup", Justification = "Reviewed.")]
        private void SwitchToDvSwitch(Connection peer, VirtualDeviceConfigSpec[] nicSpecs)
        {
            var srcDvSwitches = DistributedVirtualSwitchBase.FindAll(target.Conn);
            var srcDvPortgroups = DistributedVirtualPortgroup.FindAll(target.Conn);
            // All switches and portgroups on each side are refreshed in one batch, so the lookups
            // in the loop read loaded properties.
            var packOld = new ManagedObjectPack(target.Conn);
            Array.ForEach(srcDvSwitches, packOld.Add);
            Array.ForEach(srcDvPortgroups, packOld.Add);
            packOld.RefreshAll();

            var dstDvSwitches = DistributedVirtualSwitchBase.FindAll(peer);
            var dstDvPortgroups = DistributedVirtualPortgroup.FindAll(peer);
            var packNew = new ManagedObjectPack(peer);
            Array.ForEach(dstDvSwitches, packNew.Add);
            Array.ForEach(dstDvPortgroups, packNew.Add);
            packNew.RefreshAll();

            foreach (var spec in nicSpecs)
            {
                var port = (spec.device.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo).port;

                // Source objects are matched by UUID and portgroup key, and destination objects by
                // name. Any missing match leaves that NIC's backing unchanged.
                var srcDvSwitch = srcDvSwitches.FirstOrDefault(d => d.RawUuid == port.switchUuid);
                if (srcDvSwitch.IsNull())
                {
                    continue;
                }

                var dstDvSwitch = dstDvSwitches.FirstOrDefault(d => d.Name == srcDvSwitch.Name);
                if (dstDvSwitch.IsNull())
                {
                    continue;
                }

                var srcDvPortgroup = srcDvPortgroups.FirstOrDefault(p => p.Config.key == port.portgroupKey);
                if (srcDvPortgroup.IsNull())
                {
                    continue;
                }

                var dstDvPortgroup = dstDvPortgroups.FirstOrDefault(p => p.Name == srcDvPortgroup.Name);
                if (dstDvPortgroup.IsNull())
                {
                    continue;
                }

                // 置き換え！
                port.switchUuid = dstDvSwitch.RawUuid;
                port.portgroupKey = dstDvPortgroup.Config.key;
                // Logs the device key, then the portgroup name with the switch name in
                // parentheses.
                Logger.Out.Trace1("{0} connected {2}({1})", spec.device.key, dstDvSwitch.Name, dstDvPortgroup.Name);
            }
        }

        private void UpdateCmdb()
        {
            UpdateCmdb(target, VM, destEsx, VM.PowerStatus, VM.OperatingSystemStatus);
        }
    }
}
