/*
 * Reports through the IsScanSupported return value whether datastore scanning is available for a
 * machine. Invoke reloads the machine and raises an argument error if the reload fails.
 * IsVMServerScan then answers true only for a machine flagged LogicalServer whose manager, found
 * through DataAccess, yields a ScanDatastore operation.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Provider;

    public class CheckScanSupported : PartBase
    {
        private const string MACHINE = "Machine";
        private const string ISSCANSUPPORTED = "IsScanSupported";

        public CheckScanSupported()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckScanSupported_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISSCANSUPPORTED, typeof(bool)));

            this.LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Write, true);
        }

        public override void Invoke()
        {
            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            if (!Reload<Machine>(ref machine))
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            if (IsVMServerScan(machine))
            {
                this.SetReturnValue(ISSCANSUPPORTED, true);
            }
            else
            {
                this.SetReturnValue(ISSCANSUPPORTED, false);
            }
        }

        private static bool IsVMServerScan(Machine machine)
        {
            // The result is false when the machine is not a logical server, when no manager is
            // found, or when ScanDatastore returns null. Only null is checked, so an empty
            // operation array still counts as supported.
            if ((machine.Type & MachineType.LogicalServer) == MachineType.LogicalServer)
            {
                Manager pm = DataAccess.Manager.Find(machine);
                if (pm != null)
                {
                    if (OperationFactory.ScanDatastore(pm) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
