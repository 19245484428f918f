/*
 * Connects the disk volumes described by a machine profile's storage profiles to a non-virtual
 * machine. The constructor declares the machine and profile inputs, takes a configure lock on the
 * machine and sets the event numbers. Lock adds a reference lock for each storage profile's target
 * before delegating to base.Lock. Invoke rejects VMs, writes the machine identifier into the
 * profile and checks each target disk array and its first manager. It then builds storage
 * operations from the profile and runs them in order through ProviderOperation.
 */
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// マシンにディスクボリュームを接続するクラスです
    /// </summary>
    [Accessible()]
    public class ConnectDiskVolumeToMachine : PartBase
    {
        private const string MACHINE = "Machine";
        private const string MACHINEPROFILE = "MachineProfile";

        public ConnectDiskVolumeToMachine()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.ConnectDiskVolumeToMachine_PartsDescription;
            
            PartsParamsDescription.Add(MACHINE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ConnectDiskVolumeToMachine_ParamDescription_Machine));
            PartsParamsDescription.Add(MACHINEPROFILE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ConnectDiskVolumeToMachine_ParamDescription_MachineProfile));
            
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));

            LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Configure, true);

            EventStart = 3052;
            EventEnd = 3053;
            EventCancel = 3054;
            EventError = 3055;
        }

        /// <summary>
        /// This is overridden because the lock targets depend on the profile's storage profiles,
        /// which are known only from the parameters.
        /// </summary>
        public override void Lock()
        {
            MachineProfile source = PartsParams[MACHINEPROFILE] as MachineProfile;
            if (source == null)
            {
                ThrowArgumentNullException(MACHINEPROFILE);
            }
            foreach (StorageProfile storageProfile in source.StorageProfiles)
            {
                // The lock uses the storage profile's TargetGuid; the array name below only feeds
                // the log line.
                LockTarget.AddLockTargetId(storageProfile.TargetGuid, ZenvoNor.ActionSequence.ASLockManager.LockAction.Reference, true);
                String lockResourceDAName;
                // The DiskArrayName extended parameter is preferred, with the target GUID string
                // as the fallback.
                if (!storageProfile.ExtendedParameters.ContainsKey("DiskArrayName"))
                {
                    lockResourceDAName = storageProfile.TargetGuid.ToString();
                }
                else
                {
                    lockResourceDAName = storageProfile.ExtendedParameters["DiskArrayName"];
                }
                Logger(DLevel.DETAIL, "AddLockTargetResource(Array:{0}/Volume:{1}/HBA:{2}/IP:{3})", lockResourceDAName, storageProfile.Name, storageProfile.Address, storageProfile.RemoteHostName);
            }
            base.Lock();
        }

        /// <summary>
        /// MachineGuidに該当するMachineProfileの情報に従って、マシンにディスクボリュームを接続します
        /// </summary>
        public override void Invoke()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }
            MachineProfile machineProfile = PartsParams[MACHINEPROFILE] as MachineProfile;
            if (machineProfile == null)
            {
                ThrowArgumentNullException(MACHINEPROFILE);
            }
            // Any VirtualMachine bit in the type makes the connection unsupported.
            if ((machine.Type & MachineType.VirtualMachine) > 0)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.ConnectDiskVolumeToMachine_NotSupport);
            }

            // The profile object is changed in place, so the caller's MachineProfile also carries
            // TargetID afterwards.
            machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"] = machine.Identifier.ToString();

            // Every target is validated before any operation is built, so one bad array stops the
            // call before anything is connected.
            foreach (StorageProfile sp in machineProfile.StorageProfiles)
            {
                DiskArray da = DataAccess.DiskArray.Read(sp.TargetGuid);
                if (da == null)
                {
                    ThrowFailOperationException("DiskArray");
                }

                ManagerCollection mgrCol = DataAccess.Manager.Enumerate(da);
                // A disk array with no manager fails the call; only the type of the first manager
                // is checked.
                if (0 >= mgrCol.Count)
                {
                    ThrowFailOperationException(Resource.Part_ManagerInfo);
                }

                if (ManagerType.EquallogicPS == mgrCol[0].Type)
                {
                    ThrowNotSupportedException(Resource.ConnectDiskVolumeToMachine_NotSupport);
                }
                Logger(DLevel.TRACE, "StorageProfile(TargetGuid:{0}/DiskType:{1}/IndexId:{2}/Name:{3}/Address:{4}/Request:{5})",
                        sp.TargetGuid.ToString(), sp.DiskType.ToString(), sp.IndexId.ToString(), sp.Name, sp.Address, sp.Request.ToString());
            }

            IOperation[] operation = null;
            try
            {
                // Factory errors are logged at debug level and rethrown unchanged.
                operation = OperationFactory.ConfigureStorage(machineProfile);
            }
            catch (Exception e)
            {
                Logger(DLevel.DEBUG, e.GetType().Name);
                Logger(DLevel.DEBUG, e.Message);
                throw;
            }
            // A null or empty operation array is reported as not supported.
            if (operation == null ||
                operation.Length == 0)
            {
                ThrowNotSupportedException(Resource.ConnectDiskVolumeToMachine_NotSupport);
            }
            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                // Operations run in array order, and the first failure stops the rest; it is
                // logged and rethrown.
                foreach (IOperation op in operation)
                {
                    providerOperation.InvokeOperation(op);
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.DEBUG, e.GetType().Name);
                Logger(DLevel.DEBUG, e.Message);
                throw;
            }
        }
    }
}
