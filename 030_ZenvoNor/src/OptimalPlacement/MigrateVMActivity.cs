using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Moves a virtual machine to one of the given hosts (migration, move or failover, as allowed) through the migrate part.
    /// </summary>
    public class MigrateVMActivity : MachineActivity<MigrateVirtualMachine>
    {
        public MigrateVMActivity(Machine vm, Manager[] hosts, DiskPartition datastore, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk)
            : base(MigrateVirtualMachine.TARGET_VM)
        {
            this[MigrateVirtualMachine.TARGET_VM] = vm;
            this[MigrateVirtualMachine.TARGET_VMS_LIST] = hosts;
            this[MigrateVirtualMachine.TARGET_DATASTORE] = datastore;
            this[MigrateVirtualMachine.ISMIGRATE] = doMigrate;
            this[MigrateVirtualMachine.ISMOVE] = doMove;
            this[MigrateVirtualMachine.ISFAILOVER] = doFailover;
            this[MigrateVirtualMachine.AUTO_ON] = autoOn;
            this[MigrateVirtualMachine.MIGRATEWITHSUSPEND] = migrateWithSuspend;
            this[MigrateVirtualMachine.MOVEWITHSHUTDOWN] = moveWithShutdown;
            this[MigrateVirtualMachine.MOVEONLYSYSTEMDISK] = moveOnlySystemDisk;
            Label = string.Format("migrate:{0}-->{1}", vm.Name, string.Join(",", hosts.Select(h => h.HostName)));
        }
    }
}
