/*
 * Reconfigures which VLANs a physical machine's switch ports belong to, so that they fit a server
 * group. Lock computes the list of port add or remove steps through VLANOperationUtil and keeps
 * that list and any warnings in fields. It then locks every port, VLAN and network device
 * involved. Invoke must run afterwards on the same instance, because it reads those fields instead
 * of computing them again. Each step runs through TryOperation, which hooks ProgressChanged so
 * that Progress covers all steps together, and Cancel forwards to the create or delete operation
 * made last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Change combination of machine and vlan.
    /// </summary>
    public class ModifyMachineVlan : PartBase
    {
        #region private constant
        /// <summary>
        /// Keys under which the Machine and ServerGroup parameters are registered and read back
        /// from PartsParams.
        /// </summary>
        private const string KeyMachine = "Machine";
        private const string KeyServerGroup = "ServerGroup";

        /// <summary>
        /// Error event IDs are written by PutEventLog when no operation was obtained and handed to
        /// SetFailReturnEventLog before a run; TryOperation also compares errNumber with
        /// CreateErrNumber to pick the not-supported message.
        /// </summary>
        private const int CreateErrNumber = 2658;
        private const int DeleteErrNumber = 2659;
        /// <summary>
        /// Information event IDs, written only after an add or remove step has returned.
        /// </summary>
        private const int CreateInfoNumber = 2670;
        private const int DeleteInfoNumber = 2671;

        #endregion

        #region private member
        /// <summary>
        /// Machine
        /// </summary>
        private Machine machine = null;
        /// <summary>
        /// ServerGroup
        /// </summary>
        private ServerGroup modelGroup = null;
        /// <summary>
        /// OperationParameter List which was computed
        /// </summary>
        private List<VLANOperationUtil.OperationParameter> operationParameterList = null;
        /// <summary>
        /// Warning Message List
        /// </summary>
        private List<string> warningMessageList = new List<string>();
        /// <summary>
        /// CreateOperation of VLANBind from operationParameterList
        /// </summary>
        private ICreateVLANBind createVLANBind = null;
        /// <summary>
        /// DeleteOperation of VLANBind from operationParameterList
        /// </summary>
        private IDeleteVLANBind deleteVLANBind = null;
        /// <summary>
        /// the number of operations to perform.
        /// </summary>
        private int operationCount = 0;
        /// <summary>
        /// the number of operations completed.
        /// </summary>
        private int completeCount = 0;
        #endregion

        #region constractor
        /// <summary>
        /// constractor
        /// </summary>
        public ModifyMachineVlan()
        {
            this.PartsDescription = Resource.ModifyMachineVlan_PartsDescription;
            this.PartsParamsDescription.Add(KeyMachine, new ParamsDescription(Resource.ModifyMachineVlan_ParamDescription_Machine, true));
            this.PartsParamsDescription.Add(KeyServerGroup, new ParamsDescription(Resource.ModifyMachineVlan_ParamDescription_ServerGroup, true));

            // Both parameters are typed keys. The machine key is also an update lock target,
            // alongside the per-port targets that Lock adds later.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyMachine, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyServerGroup, typeof(ServerGroup)));

            //add lock target key
            this.LockTarget.AddLockTargetKey(KeyMachine, LockAction.Update, true);
        }
        #endregion

        #region override method
        /// <summary>
        /// Lock method
        /// </summary>
        public override void Lock()
        {
            // ValidateParameter fills the machine and modelGroup fields that the rest of Lock and
            // VLANOperationUtil read.
            this.ValidateParameter();

            // This is a bitwise test, so any Type with the VirtualMachine flag set counts as
            // virtual, even when other flags are combined with it.
            if ((this.machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                this.Logger(DLevel.Info, "Since the machine type is VirtualMachine, a normal end is carried out.");
                // Returning here skips base.Lock() and leaves operationParameterList null; Invoke
                // takes the same early return for the same machine, so it never reads the list.
                return;
            }

            //get operation information
            this.operationParameterList = VLANOperationUtil.GetModifyVLANBindList(this.machine, this.modelGroup, ref this.warningMessageList);

            // add lockTarget
            foreach (VLANOperationUtil.OperationParameter parameter in this.operationParameterList)
            {
                // Only the port is locked for update; its VLAN and network device get reference
                // locks.
                this.LockTarget.AddLockTargetId(parameter.devicePort.Identifier, LockAction.Update, true);

                // The VLAN is locked only when it has a non-empty identifier, while the port and
                // device are locked for every step.
                if (parameter.deviceVlan.Identifier != Guid.Empty)
                {
                    this.LockTarget.AddLockTargetId(parameter.deviceVlan.Identifier, LockAction.Reference, true);
                }

                this.LockTarget.AddLockTargetId(parameter.networkDevice.Identifier, LockAction.Reference, true);
                Logger(DLevel.Debug, "AddLockTargetResource(devicePort:{0}/deviceVlan:{1}/networkDevice{2})", parameter.devicePort.Name, parameter.deviceVlan.Name, parameter.networkDevice.Name);

            }

            // base.Lock runs after the loop, once every port, VLAN and device target has been
            // added to LockTarget.
            base.Lock();
        }

        /// <summary>
        /// Invoke method
        /// </summary>
        public override void Invoke()
        {
            // Parameters are read again here, and the machine and modelGroup fields are
            // overwritten. The step list and warnings still come from Lock.
            this.ValidateParameter();

            // virtual machines don't modify machine VLAN bing.
            if ((this.machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                Logger(DLevel.Info, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            // output warning message
            foreach (string message in this.warningMessageList)
            {
                // Warnings gathered during Lock are reported as warning events at the current
                // Progress before any change is made.
                StatusDescriptionWithLevel(this, new MessageEventArgs(message, EventHistoryLevel.Warning, Progress));
            }

            // if no need changing VLAN exit method
            if (this.operationParameterList.Count == 0)
            {
                // An empty list means no VLAN bind needs changing, so nothing runs and
                // completeCount stays 0.
                Logger(DLevel.Debug, string.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", this.operationParameterList.Count));
                return;
            }

            // count operation's number.
            this.operationCount = this.operationParameterList.Count;

            // invoke operation.
            foreach (VLANOperationUtil.OperationParameter parameter in this.operationParameterList)
            {
                // add vlan 
                if (parameter.operationType == VLANOperationUtil.OperationType.Add)
                {
                    Logger(DLevel.Trace, "CreateVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);

                    // get ICreateVLANBind
                    this.createVLANBind = OperationFactory.CreateVLANBind(parameter.networkDevice.Identifier, parameter.deviceVlan, parameter.devicePort);

                    // The error text is built before the run because TryOperation uses it twice:
                    // for the event log when the factory returned null, and for
                    // SetFailReturnEventLog.
                    string errmsg = string.Format(Resource.EventLog_2658_Error_RegisterPortToVLAN, parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);
                    this.TryOperation(this.createVLANBind, CreateErrNumber, errmsg);

                    // This information event is written only if TryOperation returned without
                    // throwing.
                    string addinfmsg = string.Format(Resource.EventLog_2670_Info_RegisterPortToVLAN, parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);
                    PartsLog.Logger(DLevel.Info, addinfmsg);
                    PartsLog.PutEventLog(addinfmsg, EventLogEntryType.Information, CreateInfoNumber);

                    // Delete Vlan
                }
                else
                {
                    // Every operationType other than Add lands in this delete branch. Unlike the
                    // add branch, it passes identifiers to the factory instead of the VLAN and
                    // port objects.
                    Logger(DLevel.Trace, "DeleteVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);

                    // get IDeleteVLANBind
                    this.deleteVLANBind = OperationFactory.DeleteVLANBind(parameter.networkDevice.Identifier, parameter.deviceVlan.Identifier, parameter.devicePort.Identifier);

                    string errmsg = string.Format(Resource.EventLog_2659_Error_UnregisterPortToVLAN, parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);
                    this.TryOperation(this.deleteVLANBind, DeleteErrNumber, errmsg);

                    string deleteinfmsg = string.Format(Resource.EventLog_2671_Info_UnregisterPortToVLAN, parameter.networkDevice.Name, parameter.deviceVlan.Name, parameter.devicePort.Name);
                    PartsLog.Logger(DLevel.Info, deleteinfmsg);
                    PartsLog.PutEventLog(deleteinfmsg, EventLogEntryType.Information, DeleteInfoNumber);
                }

                // completeCount counts finished steps and feeds the overall percentage in
                // ProgressChanged; it is raised only after a step's operation has returned.
                this.completeCount++;
            }
        }

        /// <summary>
        /// Cancel method
        /// </summary>
        public override void Cancel()
        {
            // base.Cancel runs first. Only the most recent create and delete operations can be
            // reached here, because both fields are overwritten on every step.
            base.Cancel();

            // Calcel deleteVLANBind operation
            if (this.deleteVLANBind != null && this.deleteVLANBind.CancelSupported && this.deleteVLANBind.IsBusy)
            {
                // An operation is cancelled only if it exists, supports cancelling and is still
                // busy.
                this.deleteVLANBind.Cancel();
            }

            // Calcel createVLANBind operation
            if (this.createVLANBind != null && this.createVLANBind.CancelSupported && this.createVLANBind.IsBusy)
            {
                this.createVLANBind.Cancel();
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// Handler of createVLANBind.progresschanged or deleteVLANBind.progresschanged
        /// </summary>
        /// <param name="source">event source</param>
        /// <param name="args">args</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            // -1 stands for a source that is neither ICreateVLANBind nor IDeleteVLANBind. A
            // ProgressPercentage of -1 reported by an operation is dropped in the same way.
            int progress = -1;

            // is Cast to ICreateVLANBind? 
            ICreateVLANBind create = source as ICreateVLANBind;
            if (create != null)
            {
                progress = create.ProgressPercentage;
            }

            // is Cast to IDeleteVLANBind?
            IDeleteVLANBind delete = source as IDeleteVLANBind;
            if (delete != null)
            {
                // If a source implements both interfaces, the delete value is kept because it is
                // read last.
                progress = delete.ProgressPercentage;
            }

            // progress is -1, cast is failure
            if (progress == -1)
            {
                return;
            }

            PartsLog.Logger(JobId, DLevel.Debug, "completeCount = {0} ,operationCount = {1}", this.completeCount.ToString(), this.operationCount.ToString());

            // Each finished step counts as 100, the running step adds its own percentage, and the
            // sum is divided by the step count. With 4 steps, completeCount 2 and progress 50:
            // (200 + 50) / 4 = 62 by integer division.
            int calcProgress = ((completeCount * 100) + progress) / operationCount;
            // An exact 100 is reported as 99; every other value is kept as computed.
            this.Progress = (calcProgress == 100 ? 99 : calcProgress);
        }

        /// <summary>
        /// invoke operation.if operation==null output eventlog.
        /// </summary>
        /// <param name="operation">ICreateVLANBind or IDeleteVLANBind</param>
        /// <param name="errNumber">IDErrorEvent</param>
        /// <param name="errMessage">ErrorMessage</param>
        private void TryOperation(IOperation operation, int errNumber, string errMessage)
        {
            // A null operation means OperationFactory returned none. The message is logged and
            // written as an error event, then base.ThrowNotSupportedException is called with the
            // create or delete text, chosen by errNumber.
            if (operation == null)
            {
                PartsLog.Logger(DLevel.Info, errMessage);
                PartsLog.PutEventLog(errMessage, EventLogEntryType.Error, errNumber);

                if (errNumber == CreateErrNumber)
                {
                    base.ThrowNotSupportedException(Resource.CreateVLANBind_NotSupport);
                }
                else
                {
                    base.ThrowNotSupportedException(Resource.DeleteVLANBind_NotSupport);
                }
            }

            try
            {
                // The same message and event number are handed to SetFailReturnEventLog before the
                // operation runs.
                base.SetFailReturnEventLog(errMessage, EventLogEntryType.Error, errNumber);

                // ProgressChanged is subscribed on this operation object before it is invoked, so
                // its progress reaches this part's Progress during the run.
                var provOperation = new ProviderOperation(this, false, true);

                //add event handle
                operation.ProgressChanged += new EventHandler(ProgressChanged);

                //invoke operation
                provOperation.InvokeOperation<IOperation>(operation, this);
            }
            catch (Exception ex)
            {
                // The exception type name and message are logged at error level, and then the
                // original exception is rethrown unchanged.
                PartsLog.Logger(DLevel.Error, ex.GetType().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Validate parameter
        /// </summary>
        private void ValidateParameter()
        {
            // check parameter

            // Get Machine
            this.machine = this.PartsParams[KeyMachine] as Machine;
            // The as-cast also yields null when the value is not a Machine, so a wrongly typed
            // value is reported as a missing argument.
            if (this.machine == null)
            {
                base.ThrowArgumentNullException(KeyMachine);
            }

            //Get ServerGroup
            this.modelGroup = this.PartsParams[KeyServerGroup] as ServerGroup;
            // The same null-or-wrong-type check applies to the server group.
            if (this.modelGroup == null)
            {
                base.ThrowArgumentNullException(KeyServerGroup);
            }
        }
        #endregion
    }
}
