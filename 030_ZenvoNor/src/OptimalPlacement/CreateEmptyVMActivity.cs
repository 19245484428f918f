using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Creates a virtual machine without a template on the chosen host and datastore through the create-empty part.
    /// </summary>
    public class CreateEmptyVMActivity : MachineActivity<CreateEmptyVirtualMachine>, ICreateMachineActivity
    {
        public CreateEmptyVMActivity(Machine vm, string alternativeVMName, Manager host, DiskPartition storage, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, OsNameInformation osNameInfo, DatastoreFile[] imageFiles, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
            : base(CreateEmptyVirtualMachine.TARGET_VM)
        {
            this[CreateEmptyVirtualMachine.TARGET_VM] = vm;
            this[CreateEmptyVirtualMachine.ALTERNATIVE_VMNAME] = alternativeVMName;
            this[CreateEmptyVirtualMachine.TARGET_VMS] = host;
            this[CreateEmptyVirtualMachine.TARGET_DATASTORE] = storage;
            this[CreateEmptyVirtualMachine.SERVER_GROUP] = serverGroup;
            this[CreateEmptyVirtualMachine.SERVER_DEFINITION] = serverDefinition;
            this[CreateEmptyVirtualMachine.MACHINE_PROFILE] = machineProfile;
            this[CreateEmptyVirtualMachine.OS_NAME_INFO] = osNameInfo;
            this[CreateEmptyVirtualMachine.IMAGE_FILES] = imageFiles;
            Label = string.Format("create empty:{0}-->{1}", vm.Name, host.HostName);
        }

        /// <summary>The machine the part created (its return value).</summary>
        public Machine CreatedMachine
        {
            get { return this[CreateEmptyVirtualMachine.INSTANCE_VM] as Machine; }
        }
    }
}
