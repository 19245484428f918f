using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Imports a virtual machine from exported contents onto the chosen host and datastore through the import part.
    /// </summary>
    public class ImportVMActivity : MachineActivity<ImportVirtualMachine>, ICreateMachineActivity
    {
        public ImportVMActivity(Machine vm, string alternativeVMName, Manager host, DiskPartition storage, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, DirectoryContents importFile, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
            : base(ImportVirtualMachine.TARGET_VM)
        {
            this[ImportVirtualMachine.TARGET_VM] = vm;
            this[ImportVirtualMachine.ALTERNATIVE_VMNAME] = alternativeVMName;
            this[ImportVirtualMachine.TARGET_VMS] = host;
            this[ImportVirtualMachine.TARGET_DATASTORE] = storage;
            this[ImportVirtualMachine.SERVER_GROUP] = serverGroup;
            this[ImportVirtualMachine.SERVER_DEFINITION] = serverDefinition;
            this[ImportVirtualMachine.MACHINE_PROFILE] = machineProfile;
            this[ImportVirtualMachine.CONTENTS] = importFile;
            Label = string.Format("import:{0}-->{1}", vm.Name, host.HostName);
        }

        /// <summary>The machine the part created (its return value).</summary>
        public Machine CreatedMachine
        {
            get { return this[ImportVirtualMachine.INSTANCE_VM] as Machine; }
        }
    }
}
