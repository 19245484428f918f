using System.Collections.Generic;
using ZenvoNor;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Confirm that the target server is downed before doing the processing involving the restart and the shutdown.
    /// </summary>
    public class CheckRunningStatus : PartBase
    {
        /// <summary>
        /// Key for the machine
        /// </summary>
        private const string KeyMachine = "Machine";
        /// <summary>
        /// Key for the operation
        /// </summary>
        private const string KeyOperation = "Operation";

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckRunningStatus()
        {
            // Declares the two parameters this part uses: the machine it reads and the flag it
            // writes back for later steps.
            PartsDescription = Resource.CheckRunningStatus_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(KeyMachine, typeof(ZenvoNor.Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(KeyOperation, typeof(bool)));
        }

        /// <summary>
        /// Invoke
        /// </summary>
        public override void Invoke()
        {
            // The machine comes from the job parameters. A missing entry or a value of another
            // type both arrive here as null.
            var machine = PartsParams[KeyMachine] as ZenvoNor.Model.Machine;

            if (machine == null)
            {
                ThrowArgumentNullException(KeyMachine);
            }

            // Operation is true only while the machine is running. Later steps read true as the
            // signal to skip the shutdown.
            if (DataAccess.Machine.IsRunning(machine))
            {
                Logger(DLevel.Info, "Since the specified machine is running, shutdown operation is not performed.");
                SetReturnValue(KeyOperation, true);
            }
            else
            {
                SetReturnValue(KeyOperation, false);
            }
        }

        /// <summary>
        /// Lock
        /// </summary>
        public override void Lock()
        {
            // Lock runs before Invoke, so it cannot assume the machine parameter is present. With
            // no machine, nothing is added and only the base lock applies.
            var machine = PartsParams[KeyMachine] as ZenvoNor.Model.Machine;

            if (machine != null)
            {
                // Locks the machine for access so its running state cannot change under another
                // job while this part checks it.
                LockTarget.AddLockTargetId(machine.Identifier, LockAction.ACCESS, true);
            }

            base.Lock();
        }
    }
}
