/*
 * Checks that OperationFactory can supply a shutdown operation for a machine, and fails with
 * NotSupportedException when it cannot. It also adds a delete/insert lock on the machine's
 * identifier before the base lock logic runs.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Provider;

    public class CheckManagerRelation : PartBase
    {
        private const string KeyMachine = "Machine";

        public CheckManagerRelation()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckManagerRelation_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<String, Type>(KeyMachine, typeof(Machine)));
        }

        public override void Invoke()
        {
            Machine machine = this.PartsParams[KeyMachine] as Machine;

            if (machine == null)
            {
                this.ThrowArgumentNullException(KeyMachine);
            }

            IOperation[] operation = OperationFactory.Shutdown(machine);
            // A null result and an empty array are both treated as unsupported.
            if (operation == null || operation.Length == 0)
            {
                throw new NotSupportedException(ZenvoNor.ActionSequence.Resource.Operation_NotSupported);
            }
        }

        public override void Lock()
        {
            Machine machine = this.PartsParams[KeyMachine] as Machine;
            if (machine != null)
            {
                // This lock needs the machine's identifier, so it can only be added once
                // parameters are available, not as a key in the constructor. A null machine adds
                // no lock, but base.Lock() still runs.
                this.LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.DeleteInsert, true);
            }
            base.Lock();
        }
    }
}
