/*
 * Base class for action-sequence parts that create a virtual machine from a scenario image.
 * PreCreate must run first: it stores the target datastore and builds the edge-cache replica unit,
 * then picks the replica VM to clone from. It can reuse or create a replica on the given
 * datastore, or fall back to the master replica and take its location as the datastore. The
 * Datastore property and Cancel depend on the state PreCreate leaves behind. The other helpers
 * check VM-server and datastore locks, save machine cost, record deploy and access history, and
 * report errors to the status text, trace log and event log.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class CreateVirtualMachineBase : PartBase
    {
        /// <summary>
        /// Null until PreCreate sets it. When no datastore is passed and no disk clone or fixed
        /// replica applies, it is replaced by a new DiskPartition whose Name is the master
        /// replica's Location.
        /// </summary>
        private DiskPartition datastore = null;
        protected DiskPartition Datastore
        {
            get { return datastore; }
        }

        private OperationType opType;
        protected OperationType OpType
        {
            get
            {
                return opType;
            }
            set
            {
                this.opType = value;
                // Every assignment is traced, so the log shows which operation mode the part ran
                // with.
                this.Logger(DLevel.TRACE, "OperationType[{0}]", this.opType.ToString());
            }
        }

        /// <summary>
        /// Built by PreCreate and left null before it. Cancel forwards to it only once it exists.
        /// </summary>
        private CreateEdgeCacheReplicaUnit createEUnit = null;

        /// <summary>
        /// constructor
        /// </summary>
        public CreateVirtualMachineBase() { }

        /// <summary>
        /// Picks the source VM for creation. Disk clone or a fixed replica returns the master
        /// replica. A given datastore returns its existing replica, or creates one when none
        /// exists. Otherwise it returns the master replica and derives the datastore from it.
        /// </summary>
        protected Machine PreCreate(Manager vmsManager, Scenario template, ScenarioImage image, DiskPartition datastore)
        {
            // Stored before argument validation, so the field holds the caller's value even when
            // the arguments are then rejected.
            this.datastore = datastore;

            if (vmsManager == null || template == null || image == null)
            {
                this.ThrowArgumentException("parameter is invalid.");
            }

            // Each call replaces any earlier unit, so Cancel reaches only the most recent one.
            this.createEUnit = new CreateEdgeCacheReplicaUnit(this, template, image, datastore);

            // These two cases ignore the datastore entirely; the field keeps whatever was passed,
            // including null.
            if (OpType == OperationType.DiskClone || image.FixedReplicaFlag)
            {
                return createEUnit.GetMasterReplicaVM();
            }

            if (datastore != null)
            {
                // An existing replica on that datastore is reused; Invoke is reached only when
                // none is found.
                Machine vm = createEUnit.GetReplicaVmByDatastore();
                if (vm != null)
                {
                    return vm;
                }

                this.Logger(DLevel.TRACE, "create edgecache replica vm.");
                return createEUnit.Invoke(vmsManager);
            }

            this.Logger(DLevel.TRACE, "datastore is not spedified.");
            Machine r = createEUnit.GetMasterReplicaVM();
            // Only Name is filled in here, taken from the replica's Location, so Datastore exposes
            // a partition that carries just that name.
            this.datastore = new DiskPartition();
            this.datastore.Name = r.Location;
            this.Logger(DLevel.TRACE, "DatastoreName[{0}]", this.datastore.Name);

            return r;
        }

        /// <summary>
        /// Register deploy image and the vm in DeployHistory table
        /// </summary>
        protected void RegisterHistory(ScenarioImage image, Machine vm)
        {
            if (image == null || vm == null)
            {
                this.ThrowArgumentException("parameter is invalid.");
            }

            // A false result from the registration is turned into a failure whose message includes
            // the VM name.
            if (! DeploymentUtl.RegSingleDeploymentedImageToMachine(vm, image))
            {
                string message = string.Format(Resource.RegisterHistoryIsFailed, vm.Name);
                this.ThrowFailOperationException(message);
            }

            this.Logger(DLevel.TRACE, "DeployHistory of the VM registerd.");
        }

        public override void Cancel()
        {
            // Base cancellation runs before the replica unit is cancelled.
            base.Cancel();

            if (createEUnit != null)
            {
                createEUnit.Cancel();
            }
        }

        /// <summary>
        /// check item action : machine and datastoreo is locked
        /// when locked, throw exception.
        /// </summary>
        /// <param name="vmServerManager">vm server manger</param>
        /// <param name="datastore">datastore</param>
        /// <param name="vm">machine</param>
        /// <param name="eventId">action param</param>
        protected void CheckDestinationAsLocked(Manager vmServerManager, DiskPartition datastore, Machine vm, int eventId)
        {
            // vm.Name is read to build the message before any lock check, so vm must not be null.
            string errorMsg = string.Format(Resource.CreateVirtualMachine_Fail, vm.Name);
            this.CheckDestinationAsLocked(vmServerManager, datastore, errorMsg, eventId);

        }

        /// <summary>
        /// check item action : machine and datastoreo is locked
        /// when locked, throw exception.
        /// </summary>
        /// <param name="vmServerManager">vm server manger</param>
        /// <param name="datastore">datastore</param>
        /// <param name="errorMsg">Error Message</param>
        /// <param name="eventId">action param</param>
        protected void CheckDestinationAsLocked(Manager vmServerManager, DiskPartition datastore, string errorMsg, int eventId)
        {
            ASLockManager lockManager = ASLockManager.GetInstance();
            // The VM server record is looked up through the manager's InstalledMachineId. A
            // missing record or an empty Identifier fails before any lock is checked.
            Machine vmServer = DataAccess.Machine.Read(vmServerManager.InstalledMachineId);
            if (vmServer == null || vmServer.Identifier == Guid.Empty)
            {
                this.ThrowFailOperationException("VMServerMachine is invalid.");
            }

            // The server is checked for the DSTVMSrvUpdate lock action under this job's id. On
            // refusal the caller's message becomes the status text, while the event log and
            // failure carry the host-specific text.
            if (!lockManager.CanLock(this.JobId, vmServer.Identifier, ASLockManager.LockAction.DSTVMSrvUpdate))
            {
                this.StatusDescription = errorMsg;
                string hostName = VMOperationUtil.GetHostName(vmServerManager);
                string re_msg = string.Format(Resource.CreateVirtualMachine_VMServerLock, hostName);
                this.EventLogWriter(string.Format(Resource.AS_EVLOG_CreateVirtualMachine_FAILED, re_msg), eventId);
                this.ThrowFailOperationException(re_msg);
            }

            // With no datastore, only the VM server lock is checked.
            if (datastore == null)
            {
                return;
            }

            // The datastore is checked for the StorageVMOperation lock action. The reported text
            // names the datastore instead of the host.
            if (!lockManager.CanLock(this.JobId, datastore.Identifier, ASLockManager.LockAction.StorageVMOperation))
            {
                this.StatusDescription = errorMsg;
                string re_msg = string.Format(Resource.CreateVirtualMachine_DatastoreLock, datastore.Name);
                this.EventLogWriter(string.Format(Resource.AS_EVLOG_CreateVirtualMachine_FAILED, re_msg), eventId);
                this.ThrowFailOperationException(re_msg);
            }
        }

        /// <summary>
        /// log message output and check parameter object item value is null
        /// </summary>
        /// <param name="value">check target parameter</param>
        /// <param name="errorMessage">error message</param>
        protected void CheckParameterIsNotNull(object value, string errorMessage)
        {
            if (value == null)
            {
                // errorMessage is passed through unchanged as the argument failure text.
                this.ThrowArgumentException(errorMessage);
            }
        }

        /// <summary>
        /// cost value of machine is saved.
        /// </summary>
        /// <param name="machineId">machine id</param>
        /// <param name="cost">cost value</param>
        protected Machine SetMachineCost(Guid machineId, int cost)
        {
            this.Logger(DLevel.DEBUG, "Cost Value:{0}", cost);

            // The record is re-read by id, so the cost is applied to stored data rather than to a
            // caller's copy.
            Machine machine = DataAccess.Machine.Read(machineId);
            CheckParameterIsNotNull(machine, Resource.Part_MachineInfo);

            // The cost goes into Capacity; for example, cost 5 leaves Capacity at 5 on the
            // returned machine.
            machine.Capacity = cost;

            try
            {
                DataAccess.Machine.Update(machine);
            }
            catch (Exception e)
            {
                // The exception type and message are traced at ERROR before the generic
                // cannot-set-cost failure, which names the machine.
                this.Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
                this.ThrowFailOperationException(string.Format(
                    Resource.CreateVirtualMachine_CannotSetCost, machine.Name));
            }
            return machine;
        }

        /// <summary>
        /// error message output.
        /// </summary>
        /// <param name="e">Exception</param>
        /// <param name="message">message</param>
        /// <param name="target">message param</param>
        protected void ErrorLogger(Exception e, string message, string target)
        {
            // The exception is optional; with null, only the status text is set.
            if (e != null)
            {
                this.Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
                if (e.StackTrace != null)
                {
                    this.Logger(DLevel.ERROR, e.StackTrace);
                }
            }
            // Example: message "Create failed: {0}" with target "vm01" sets the status text to
            // "Create failed: vm01".
            this.StatusDescription = string.Format(message, target);
        }

        /// <summary>
        /// error message output.
        /// </summary>
        /// <param name="e">Exception</param>
        /// <param name="messageFormat">message</param>
        /// <param name="args">message param</param>
        protected void ErrorLogger(Exception e, string messageFormat, params object[] args)
        {
            if (e != null)
            {
                this.Logger(DLevel.ERROR, "{0} : {1}", e.GetType().Name, e.Message);
                if (e.StackTrace != null)
                {
                    this.Logger(DLevel.ERROR, e.StackTrace);
                }
            }
            // Same as the single-target overload, but the format may take any number of arguments.
            this.StatusDescription = string.Format(messageFormat, args);
        }

        /// <summary>
        /// event message is output
        /// </summary>
        /// <param name="message">messge</param>
        /// <param name="eventId">action param</param>
        protected void EventLogWriter(string message, int eventId)
        {
            // Entries are always written with the Error entry type under the caller's event id.
            PartsLog.PutEventLog(message, EventLogEntryType.Error, eventId);
        }

        /// <summary>
        /// create virtual machine register to machine access infomation
        /// </summary>
        /// <param name="vm">vm object</param>
        protected void RegisterMachineAccessHistory(Machine vm)
        {
            if (vm == null)
            {
                this.ThrowArgumentException("vm parameter is invalid.");
            }

            MachineProfile mp = VMOperationUtil.GetMachineProfile(vm);
            // A missing profile is only a warning: the method returns without recording access
            // history.
            if (mp == null)
            {
                this.Logger(DLevel.WARN, " MachineProfile is Invalid.");
                return;
            }

            // The profile is converted before it is handed to the history control.
            VMOperationUtil.ConvertMachineProfileAfterInitialized(mp);

            MachineAccessHistoryControl ser = new MachineAccessHistoryControl(
                this, vm, mp);
            ser.Attach();
        }
    }
}
