/*
 * Performs a full clone by file copy and uses three connections. The destination connection goes
 * to the VM server machine with default credentials, the source connection goes to the manager
 * owning SourceVM, and vcConn goes to this operation's own manager. The machine is created through
 * vcConn in its datacenter's root VM folder and the host's root resource pool, then resolved again
 * on dstConn. Disk removal, cancel deletion and ReloadManagedObject look the machine up through
 * vcConn by name.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class FullCloneVM : FileCopyOperation, IFullCloneVM
    {
        protected override string OperationName
        {
            get { return "Disk Clone"; }
        }

        private Connection vcConn;

        public FullCloneVM(Manager manager, Machine VM, Scenario Template, Machine SourceVM,
            MachineProfile machineProfile, Manager VMServerManager, Machine VMServerMachine, DiskPartition datastore) :
                base(manager, VM, Template, SourceVM, machineProfile, null, VMServerManager, VMServerMachine, datastore, VMwareOperation.GetTimeout("FullClone", 3600))
        {
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();

            if(NetworkProfileModel == null) {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");
        }

        protected override void GetConnection()
        {
            base.GetConnection();

            // vcConn is opened after the base connections and always targets this operation's
            // manager.
            this.vcConn = GetConnection(base.Manager);
        }

        protected override void GetDstManagerConnection()
        {
            CheckManagerConnectionStatus(VMServerManager);
            this.dstConn = TryGetConnection(VMServerManager, VMServerMachine, DEFAULT_USER, DEFAULT_PASSWD);
        }

        protected override void GetSrcManagerConnection()
        {
            this.srcManager = DbUtil.FindManagerByVirtualMachine(SourceVM);

            CheckManagerConnectionStatus(srcManager);
            // Unlike the destination connection, no machine is passed here, so the connection is
            // made to the manager alone.
            this.srcConn = TryGetConnection(srcManager, null, DEFAULT_USER, DEFAULT_PASSWD);
        }

        protected override void RemoveExistDiskImpl(VirtualDisk[] disks)
        {
            // The refresh gives the current name for the lookup. If vcConn has no machine by that
            // name, nothing is removed and no error is raised.
            createdVM.RefreshName();
            var vcVM = VirtualMachine.FindByName(vcConn, createdVM.Name);
            if(vcVM != null) {
                WaitFor(vcVM.RemoveDisk(disks));
            }
        }

        protected override void DeleteVMByCancel()
        {
            createdVM.RefreshName();
            var vcVM = VirtualMachine.FindByName(vcConn, createdVM.Name);
            if(vcVM != null) {
                WaitFor(vcVM.Destroy());
            }
        }

        protected override string GetLockString()
        {
            // Operations whose template has the same identifier produce the same lock string.
            return this.template.Identifier.ToString();
        }


        protected override VirtualDevice[] GetCopySrcDevices()
        {
            return this.masterVM.Device;
        }

        protected override void CreateVirtualMachine()
        {
            // Both the destination host and the host seen through vcConn must have a parent
            // datacenter. Each missing case throws the same message naming the VM server machine.
            dstDC = Datacenter.GetParentDatacenter(dstHost);
            if(dstDC == null) {
                throw new OperationException(string.Format(Resource.NotFoundDCManagedVMS, VMServerMachine.Name));
            }

            var vcHostSystem = FindHostSystem(vcConn, VMServerManager);
            var resourcePool = vcHostSystem.GetRootResourcePool();

            var datacenter = Datacenter.GetParentDatacenter(vcHostSystem);
            if(datacenter == null) {
                throw new OperationException(string.Format(Resource.NotFoundDCManagedVMS, VMServerMachine.Name));
            }
            var folder = datacenter.GetVmRootFolder();

            var message = string.Format(Resource.StartCreateVM, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            this.task = folder.CreateVM(this.confSpec, resourcePool, vcHostSystem);
            WaitFor(task);
            this.createdVM = task.GetVirtualMachineResult();

            // The task result is replaced by a lookup through dstConn, so later steps work with
            // the machine as seen on the destination connection.
            this.createdVM = FindVirtualMachine(dstConn, this.VM);
            this.createdVM.RefreshAll();
        }

        protected override void ReloadManagedObject()
        {
            // Reloading switches createdVM and dstHost to objects from vcConn.
            this.createdVM = FindVirtualMachine(vcConn, this.VM);
            createdVM.RefreshAll();
            this.dstHost = FindHostSystem(vcConn, this.VMServerManager);
            this.dstHost.RefreshAll();
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ManagedOnly; } //, SourceVM's ManagedStatus = ManagedOnly or Managed
        }

        protected override ZenvoNor.MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.FULL_CLONE_VM; }
        }
    }
}
