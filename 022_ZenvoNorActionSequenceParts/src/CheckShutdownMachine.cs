/*
 * Decides whether a machine may be shut down and writes the IsShutdown, IsSafewShutdown and
 * IsLostVirtualMachine outputs. Invoke starts from IsShutdown true and IsSafewShutdown false, and
 * the first case that matches wins. A VM copies the IsVMShutdown input. A lost VM reports no
 * shutdown and flags itself lost. A machine pending deletion or lost reports no shutdown. A
 * physical server is marked safe and shuts down when forced, inside a model group release job, or
 * when its storage setting check passes.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Remoting.Messaging;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    public class CheckShutdownMachine : PartBase
    {
        /// <summary>
        /// These keys serve both as input parameters (Machine, IsVMShutdown, IsForceRelease) and as
        /// outputs written with SetReturnValue.
        /// </summary>
        private const string MACHINE                                      = "Machine";
        private const string IS_SHUTDOWN                                  = "IsShutdown";
        private const string IS_SAFE_SHUTDOWN                             = "IsSafewShutdown";
        private const string IS_VM_SHUTDOWN                               = "IsVMShutdown";
        private const string IS_LOST_VM                                   = "IsLostVirtualMachine";
        private const string IS_FORCE_RELEASE                             = "IsForceRelease";

        public CheckShutdownMachine()
        {
            PartsDescription   = ZenvoNor.ActionSequence.Resource.CheckShutdownMachine_PartsDescription;

            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
           
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_SHUTDOWN, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_SAFE_SHUTDOWN, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_VM_SHUTDOWN, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_LOST_VM, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_FORCE_RELEASE, typeof(Boolean)));
           
        }

        public override void Invoke()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            // These are the defaults that every path below starts from.
            SetReturnValue(IS_SHUTDOWN, true);
            SetReturnValue(IS_SAFE_SHUTDOWN, false);
            
            // The value is read before the VM check, so IsVMShutdown must be supplied as a bool
            // even for physical machines.
            bool isVMShutdown = (bool)PartsParams[IS_VM_SHUTDOWN];

            // A VM reports whatever shutdown decision the caller passed in.
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                Logger(DLevel.INFO, "Since the machine type is VirtualMachine, a normal end is carried out.");
                SetReturnValue(IS_SHUTDOWN, isVMShutdown);
                return;
            }
            if ((machine.Type & MachineType.LostVirtualMachine) == MachineType.LostVirtualMachine)
            {
                Logger(DLevel.INFO, "Since the machine type is LostVirtualMachine, a normal end is carried out.");
                SetReturnValue(IS_SHUTDOWN, false);
                SetReturnValue(IS_LOST_VM, true);
                return;
            }
            // Both substatus flags are tested separately, so having either one is enough.
            if ((machine.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending
               || (machine.ManagedSubStatus & ManagedSubStatus.Lost) == ManagedSubStatus.Lost)
            {
                Logger(DLevel.INFO, "Since the machine managedSubStatus is DeletePending or Lost, a normal end is carried out.");
                SetReturnValue(IS_SHUTDOWN, false);
                return;
            }

            bool forceRelease = (bool)PartsParams[IS_FORCE_RELEASE];
            bool isAddJob     = false;
            // The job is read from the remoting call context under "Job"; if there is no job,
            // isAddJob stays false.
            IJob job          = CallContext.GetData("Job") as IJob;
            if (job != null)
            {
                isAddJob = (job.RequestStatus == RequestType.ModelGroupRelease);
            }
            // A machine that matches none of the types above keeps IsShutdown true and
            // IsSafewShutdown false.
            if ((machine.Type & MachineType.PhysicalServer) == MachineType.PhysicalServer)
            {
                SetReturnValue(IS_SAFE_SHUTDOWN, true);
                if (forceRelease || isAddJob)
                {
                    SetReturnValue(IS_SHUTDOWN, true);
                    return;
                }

                // Without a force or release job, the storage setting check alone decides the
                // shutdown.
                bool isSafeStorage = DataAccess.Machine.CheckStorageSetting(machine);
                SetReturnValue(IS_SHUTDOWN, isSafeStorage);

            }
        }
    }
}
