using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This class is an action parts to delete logical machine.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "It is necessary to break encapsulaion in part")]
    [Accessible]
    public class DeleteLogicalMachine : PartBase
    {
        #region constants
        /// <summary>
        /// Parameter key under which the target machine is read and under which the physical
        /// machine is handed back as the return value.
        /// </summary>
        private const string MACHINE = "targetMachine";
        #endregion constants

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public DeleteLogicalMachine()
        {
            PartsDescription = Resource.DeleteLogicalMachine_PartsDescription;
            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.DeleteLogicalMachine_ParamDescription_TargetMachine));

            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            EventStart = 3116;
            EventEnd = 3117;
            EventCancel = 3118;
            EventError = 3119;
        }
        #endregion constructor

        #region public method
        /// <summary>
        /// Lock object.
        /// </summary>
        public override void Lock()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine != null)
            {
                // The machine is locked for update before Invoke runs, so the record cannot change
                // under the reread and delete below.
                LockTarget.AddLockTargetId(machine.Identifier, ActionSequence.ASLockManager.LockAction.Update, true);
            }

            base.Lock();
        }

        /// <summary>
        /// Run this.
        /// </summary>
        public override void Invoke()
        {
            // The parameter may be null when an earlier step already removed the machine, and that
            // case is treated as done rather than as an error.
            Machine machine = PartsParams[MACHINE] as Machine;
            // If machine information not found, Invoke return.
            if (machine == null)
            {
                Logger(DLevel.INFO, "Processing is skipped.(Machine already deletion)");
                return;
            }

            Machine physical = null;

            // The record is reread inside the transaction because the parameter object may be
            // stale.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.Manager mgrDao = trans.GetDao<Dao.Manager>();
                Dao.Machine machDao = trans.GetDao<Dao.Machine>();

                // Reread the machine information using the machine id as a key
                machine = machDao.Read(machine.Identifier);

                // If machine is already deleted, Invoke return.
                if (machine == null)
                {
                    Logger(DLevel.INFO, "Processing is skipped.(Machine already deletion)");
                    return;
                }

                // It confirms whether Machine is VM. If Machine is VM, Invoke return.
                if (((long)machine.Type & (long)(MachineType.VirtualMachine)) == (long)(MachineType.VirtualMachine)
                    || ((long)machine.Type & (long)(MachineType.ReplicaVirtualMachine)) == (long)(MachineType.ReplicaVirtualMachine))
                {
                    Logger(DLevel.INFO, "Processing is skipped.(Machine is VM)");
                    return;
                }

                // It confirms whether Machine is Logical. If Machine is not Logical, Invoke return.
                if ((machine.MachineSubType & MachineSubType.Logical) != MachineSubType.Logical)
                {
                    Logger(DLevel.INFO, "Processing is skipped.(Machine is not Logical)");
                    return;
                }

                // The physical server for those performing the assignment to the selected logical server is searched for.
                physical = machDao.ReadPhysical(machine);
                // If there is a physical server, lock it.
                if (physical != null)
                {
                    // The physical server is locked with retry, because it was not known when Lock
                    // ran and so was not locked there.
                    PartsUtility.LockResourceWithRetry(this, physical.Identifier, ActionSequence.ASLockManager.LockAction.Update, true);
                }
                Manager target = null;
                // Only the first manager matters, since the only question is whether any manager
                // still owns the machine.
                foreach (Manager iterator in mgrDao.Enumerate(machine))
                {
                    target = iterator;
                    break;
                }

                // Delete the relation of the selected logical server and a slot.
                if (target == null)
                {
                    // With no owning manager the whole record is removed.
                    machDao.Delete(machine);
                }
                else
                {
                    // While a manager still owns it, the record is kept and only the logical role,
                    // path and location are cleared.
                    machine.MachineSubType &= ~MachineSubType.Logical;
                    machine.Path = null;
                    machine.Location = null;
                    machDao.Update(machine);

                    if (physical != null)
                    {
                        machDao.Disconnect(machine, physical); // The physical server relations that were created by a search are cut.
                    }
                }
                // The DB update is determined.
                trans.Commit();
            }

            // Physical server is chosen as a return value.
            if (physical != null)
            {
                Logger(DLevel.INFO, string.Format("The target machine is changed. ({0} to {1})", machine.Name, physical.Name));
                SetReturnValue(MACHINE, physical);
            }
        }
        #endregion public method
    }
}
