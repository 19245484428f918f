using System;
using System.Collections.Generic;
using Microsoft.Win32;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This a parts to investigate the state of the specified machine.
    /// </summary>
    [Accessible]
    public class InvestigateTaget : PartBase
    {
        /// <summary>
        /// Lock argument key.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// Validation Key.
        /// </summary>
        private const string INVESTIGATE = "Investigate";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string PREPROCESS = "PreProcess";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string POWEROFF = "PowerOff";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string SHUTDOWN_VM_ON_VMS = "shutdown_VM_on_VMS";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string INVESTIGATEPARAMETER = "InvestigateParameter";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string INVESTIGATETYPE = "TargetType";

        /// <summary>
        /// Result Key.
        /// </summary>
        private const string ISFAULTED = "IsFaulted";

        /// <summary>
        /// ProviderOperation class.
        /// </summary>
        private ProviderOperation providerOperation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public InvestigateTaget()
        {
            // The provider operation is created once per part and reused for every Investigate
            // call on the target and on its peers.
            this.providerOperation = new ProviderOperation(this);

            this.PartsDescription = Resource.InvestigateTaget_PartsDescription;

            // Set the key and the type of the parameters.
            this.ParamKeyList.Add(new KeyValuePair<string, System.Type>(MACHINE, typeof(Model.Machine)));
            // When Investigate is false, the part only re-reads the machine and returns every
            // result flag as false.
            this.ParamKeyList.Add(new KeyValuePair<string, System.Type>(INVESTIGATE, typeof(bool)));

            // Define the return key for error handling.
            // PreProcess = true:Stop
            // PowerOff = true: Rollback(PowerOff) the specified machine
            // Rollback = false: -
            this.ParamKeyList.Add(new KeyValuePair<string, System.Type>(PREPROCESS, typeof(bool)));
            // PowerOff set to true means the failed machine is judged a single fault and may be
            // powered off.
            this.ParamKeyList.Add(new KeyValuePair<string, System.Type>(POWEROFF, typeof(bool)));
            // The VM shutdown flag is raised when the target's OS is unreachable or the machine
            // type is not supported.
            this.ParamKeyList.Add(new KeyValuePair<string, System.Type>(SHUTDOWN_VM_ON_VMS, typeof(bool)));

            // Set the key to be locked.
            this.LockTarget.AddLockTargetKey(MACHINE, LockAction.ACCESS, true);

            // Set the event ID
            this.EventStart = 3164;
            // Event IDs reported by the base part for start, end, cancel and error of this step.
            this.EventEnd = 3165;
            this.EventCancel = 3166;
            this.EventError = 3167;
        }

        /// <summary>
        /// Invoke
        /// </summary>
        public override void Invoke()
        {
            // The parameter copy may be stale. It is used only for its Identifier before being
            // re-read below.
            Model.Machine machine = this.PartsParams[MACHINE] as Model.Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            // Obtain the specified machine utilizing its ElementId, as the machine in the parameter may not have the latest status information(ConnectionStatus).
            machine = DataAccess.Machine.Read(machine.Identifier);
            // The machine may have been removed since the job was queued. A failed read stops the
            // step.
            if (machine == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, MACHINE));
            }

            // Set the specified machine as the return value.
            this.SetReturnValue(MACHINE, machine);

            // Set I false（Continue） to PreProcess.
            this.SetReturnValue(PREPROCESS, false);

            // In the case of a validation skip, jump processing.
            this.SetReturnValue(SHUTDOWN_VM_ON_VMS, false);
            // Every result starts as false before any early return, so skipped or partial paths
            // never leave an earlier value in place.
            this.SetReturnValue(POWEROFF, false);
            // Unboxed directly, so a missing or non-bool Investigate parameter throws here rather
            // than defaulting.
            bool investigate = (bool)this.PartsParams[INVESTIGATE];
            if (!investigate)
            {
                return;
            }

            // Peers are taken from the group the machine is running in. All voting below uses this
            // group only.
            ServerGroup serverGroup = DataAccess.ServerGroup.GetRunning(machine);
            GroupLockObject lockObject = null;

            try
            {
                // The shared dictionary is guarded by its own lock. Only the lookup and the
                // reference count run under it, so different groups are never serialized against
                // each other.
                lock (LockGroupList)
                {
                    if (LockGroupList.ContainsKey(serverGroup.ElementId))
                    {
                        lockObject = LockGroupList[serverGroup.ElementId];
                        // A reference count per group lets several jobs share one lock object. The
                        // entry is dropped only when the last job leaves, in the finally block.
                        lockObject.Count++;
                        this.Logger(DLevel.Info, "addes Count of GroupLockObject. Count ={0}", lockObject.Count.ToString());
                    }
                    else
                    {
                        lockObject = new GroupLockObject();
                        LockGroupList.Add(serverGroup.ElementId, lockObject);
                        this.Logger(DLevel.Info, "created GroupLockObject.guid ={0}", serverGroup.ElementId.ToString());
                    }
                }

                this.Logger(DLevel.Info, "before lock.");
                // Investigations within one server group run one at a time, so peers never see two
                // concurrent probes counting each other's faults.
                lock (lockObject)
                {
                    // Acquire the specified machine's state.
                    var targetResult = this.Investigate(machine);
                    // A null result means no provider could investigate this machine. The part
                    // cannot judge it, so it asks for both a VM shutdown and a power-off.
                    if (targetResult == null)
                    {
                        this.StatusDescription = string.Format(Resource.InvestigateTarget_NotSupport_Machine, machine.Name);
                        this.SetReturnValue(SHUTDOWN_VM_ON_VMS, true);
                        this.SetReturnValue(POWEROFF, true);
                        return;
                    }

                    var targetResultName = string.Empty;
                    if (!string.IsNullOrEmpty(targetResult.Name))
                    {
                        targetResultName = targetResult.Name;
                    }

                    this.Logger(DLevel.Debug, "targetResult.Name = {0}", targetResultName);
                    this.Logger(DLevel.Debug, "targetResult.IsManagerAvailable = {0}", targetResult.IsManagerAvailable.ToString());

                    // With the manager unavailable, the OS and disk results cannot be relied on.
                    // Only a master target is treated as a single fault; otherwise the step fails.
                    if (!targetResult.IsManagerAvailable)
                    {
                        if (targetResult.Master)
                        {
                            // single fault.
                            this.StatusDescription = string.Format(Resource.Investigate_SingleFault, machine.Name);
                            this.SetReturnValue(POWEROFF, true);
                            return;
                        }

                        // PVManager is not running.
                        this.ThrowFailOperationException(targetResult.ErrorMessage);
                    }

                    bool checkOS = false;
                    bool checkDisk = false;
                    this.Logger(DLevel.Debug, "targetResult.OSStatusResult = {0}", targetResult.OSStatusResult.ToString());
                    // Error and Busy stop the step. Success goes on to the disk check. Every other
                    // status means the OS is unreachable, and peers are then polled by OS ping
                    // instead of disk.
                    switch (targetResult.OSStatusResult)
                    {
                        case ConnectionStatus.Error:
                        case ConnectionStatus.Bussy:
                            this.ThrowFailOperationException(targetResult.ErrorMessage);
                            break;

                        case ConnectionStatus.Success:
                            string.Format(Resource.InvestigateTarget_Target_Valid_OS, machine.Name);
                            checkOS = true;
                            break;

                        default:
                            this.SetReturnValue(SHUTDOWN_VM_ON_VMS, true);
                            this.StatusDescription = string.Format(
                                Resource.InvestigateTarget_Target_Invalid_OS, machine.Name, targetResult.ErrorMessage);
                            checkOS = false;
                            break;
                    }

                    if (checkOS)
                    {
                        this.Logger(DLevel.Debug, "targetResult.DiskResult = {0}", targetResult.DiskResult.ToString());
                        // Only Failure leaves checkDisk false and falls through to peer polling by
                        // disk access. NotCompatible and unknown results go straight to a
                        // single-fault power-off.
                        switch (targetResult.DiskResult)
                        {
                            case DiskAccessStatus.Success:
                                this.StatusDescription = string.Format(
                                    Resource.InvestigateTarget_Target_Valid_Disk, machine.Name);
                                checkDisk = true;
                                break;

                            case DiskAccessStatus.Failure:
                                this.StatusDescription = string.Format(
                                    Resource.InvestigateTarget_Target_Invalid_Disk, machine.Name, targetResult.ErrorMessage);
                                checkDisk = false;
                                break;

                            case DiskAccessStatus.NotCompatible:
                                this.StatusDescription = string.Format(
                                    Resource.InvestigateTarget_Target_Invalid_Disk, machine.Name, targetResult.ErrorMessage);
                                this.StatusDescription = string.Format(Resource.Investigate_SingleFault, machine.Name);
                                this.SetReturnValue(POWEROFF, true);
                                return;

                            case DiskAccessStatus.Bussy:
                                this.ThrowFailOperationException(targetResult.ErrorMessage);
                                return;

                            default:
                                int value;
                                // The UnknownDiskException registry value only needs to be
                                // readable as an integer. Its value is ignored, and its presence
                                // turns an unknown disk result into a failure.
                                if (this.GetRegistryKey("UnknownDiskException", out value))
                                {
                                    this.ThrowFailOperationException(targetResult.ErrorMessage);
                                }

                                this.StatusDescription = string.Format(
                                    Resource.InvestigateTarget_Target_Invalid_Disk, machine.Name, targetResult.ErrorMessage);
                                this.StatusDescription = string.Format(Resource.Investigate_SingleFault, machine.Name);
                                this.SetReturnValue(POWEROFF, true);
                                return;
                        }
                        
                        // When both the OS and the disk are fine, no peer vote is needed. The
                        // sensor check runs and all results are cleared to continue.
                        if (checkOS && checkDisk)
                        {
                            // When OS is independent after confirmation, OS needs not be reconfirmed.
                            // When the OS is dependent, the Disk must be confirmed.
                            this.InvestigateSensor(machine);
                            this.SetReturnValue(PREPROCESS, false);
                            this.SetReturnValue(SHUTDOWN_VM_ON_VMS, false);
                            this.SetReturnValue(POWEROFF, false);
                            return;
                        }
                    }

                    this.Logger(DLevel.Info, "after lock.");

                    // There is a faulted machine is a restricted number or above.
                    int investigateMaxFaultedCount = 2;
                    int valInvestigateMaxFaultedCount;
                    if (this.GetRegistryKey("InvestigateMaxFaultedCount", out valInvestigateMaxFaultedCount))
                    {
                        investigateMaxFaultedCount = valInvestigateMaxFaultedCount;
                    }

                    int totalCountFaults = 0;
                    // The group is enumerated a second time for the candidates. The fault limit is
                    // fully checked before any peer is probed.
                    foreach (Model.Machine m in DataAccess.Machine.EnumerateRunning(serverGroup))
                    {
                        if (m.ElementId == machine.ElementId)
                        {
                            continue;
                        }

                        if (m.HardwareStatus == HardwareStatus.Faulted)
                        {
                            totalCountFaults += 1;
                        }

                        if (totalCountFaults >= investigateMaxFaultedCount)
                        {
                            this.ThrowFailOperationException(string.Format(Resource.Investigate_FaultedMachine_Found, machine.Name, totalCountFaults.ToString()));
                        }
                    }

                    // Candidates are ordered as: powered-on first, powered-off second, faulted
                    // last. Machines in maintenance, with the event policy disabled, or in another
                    // power state are left out.
                    List<Model.Machine> primaryCandidateList = new List<Model.Machine>();
                    List<Model.Machine> secondaryCandidateList = new List<Model.Machine>();
                    List<Model.Machine> thirdCandidateList = new List<Model.Machine>();

                    foreach (Model.Machine m in DataAccess.Machine.EnumerateRunning(serverGroup))
                    {
                        if (m.ElementId == machine.ElementId)
                        {
                            continue;
                        }

                        this.Logger(DLevel.Debug, "({0})ExecuteStatus = {1}", m.Name, m.ExecuteStatus.ToString());
                        this.Logger(DLevel.Debug, "({0})HardwareStatus = {1}", m.Name, m.HardwareStatus.ToString());
                        this.Logger(DLevel.Debug, "({0})MaintenanceStatus = {1}", m.Name, m.MaintenanceStatus.ToString());
                        this.Logger(DLevel.Debug, "({0})EventPolicyStatus = {1}", m.Name, m.EventPolicyStatus.ToString());
                        this.Logger(DLevel.Debug, "({0})PowerStatus = {1}", m.Name, m.PowerStatus.ToString());

                        // A faulted machine is kept as the last candidate.
                        if (m.HardwareStatus == HardwareStatus.Faulted)
                        {
                            this.Logger(DLevel.Info, "({0})Invalid HardwareStatus = {1}", m.Name, m.HardwareStatus.ToString());
                            thirdCandidateList.Add(m);
                            continue;
                        }

                        // Machine under maintenance is not a target.
                        if (m.MaintenanceStatus == MaintenanceStatus.Maintenance)
                        {
                            this.Logger(DLevel.Info, "({0})Invalid MaintenanceStatus = {1}", m.Name, m.MaintenanceStatus.ToString());
                            continue;
                        }

                        // A machine whose event policy is not enabled is not a target.
                        if (m.EventPolicyStatus != EventPolicyStatus.Enable)
                        {
                            this.Logger(DLevel.Info, "({0})Invalid EventPolicyStatus = {1}", m.Name, m.EventPolicyStatus.ToString());
                            continue;
                        }

                        // Machines to be targeted are listed in the order of preferred priority.
                        if (m.PowerStatus == PowerStatus.PowerOn)
                        {
                            primaryCandidateList.Add(m);
                        }
                        else if (m.PowerStatus == PowerStatus.PowerOff)
                        {
                            secondaryCandidateList.Add(m);
                        }
                        else
                        {
                            this.Logger(DLevel.Info, "({0})Invalid PowerStatus = {1}", m.Name, m.PowerStatus.ToString());
                            continue;
                        }
                    }
                    // Candidates of machines to be investigated are obtained.

                    this.Logger(DLevel.Debug, "primaryCandidateList.Count = {0}", primaryCandidateList.Count.ToString());
                    this.Logger(DLevel.Debug, "secondaryCandidateList.Count = {0}", secondaryCandidateList.Count.ToString());
                    this.Logger(DLevel.Debug, "thirdCandidateList.Count = {0}", thirdCandidateList.Count.ToString());
                    // The merge keeps the priority order, so the probe loop reaches faulted peers
                    // only when healthier ones run out.
                    primaryCandidateList.AddRange(secondaryCandidateList);
                    primaryCandidateList.AddRange(thirdCandidateList);
                    this.Logger(DLevel.Debug, "candidateList.Count = {0}", primaryCandidateList.Count.ToString());

                    // 5 = default
                    int thresholdMachineCount = 5;
                    int valThresholdMachineCount;
                    if (this.GetRegistryKey("InvestigateMachineCount", out valThresholdMachineCount))
                    {
                        thresholdMachineCount = valThresholdMachineCount;
                    }

                    this.Logger(DLevel.Debug, "thresholdMachineCount = {0}", thresholdMachineCount.ToString());
                    // The target counts as one participant. With the default of 5, participants
                    // are 6, majority (6+1)/2 = 3, and errorIgnoreCount = 6-3+1 = 4. Majority then
                    // becomes 2, which is the count of failing peers that ends probing early.
                    int participantMachineCount = thresholdMachineCount + 1;
                    int majority = (participantMachineCount + 1) / 2;// round-up
                    int errorIgnoreCount = participantMachineCount - majority + 1;
                    majority = majority - 1;
                    this.Logger(DLevel.Debug, "majority = {0}", majority.ToString());
                    // Peers that are unsupported, have no manager, or return another status count
                    // in neither total and do not use up the threshold.
                    var errorMachineCount = 0;
                    int validCount = 0;

                    // Obtain the status of the machine to be investigated through executing OS ping and a disk access check.
                    foreach (Model.Machine candidate in primaryCandidateList)
                    {
                        // Cancellation is checked before each peer, since each probe can wait for
                        // a provider timeout.
                        if (this.IsCanceled)
                        {
                            this.ThrowCancelException();
                        }

                        // Stops after thresholdMachineCount answered peers. This bounds probing
                        // even when neither early exit is reached.
                        if (errorMachineCount + validCount >= thresholdMachineCount)
                        {
                            // When the number of machine of investigates is obtained, suspend the ping sending and the disk access checking of the investigated machine, and proceed to next processing.
                            break;
                        }

                        this.Logger(DLevel.Debug, "candidate machine name = {0}", candidate.Name);
                        var candidateResult = this.Investigate(candidate);
                        if (candidateResult == null)
                        {
                            this.Logger(DLevel.Info, "not suported machine = {0}", candidate.Name);
                            continue;
                        }

                        var candidateResultName = string.Empty;
                        if (!string.IsNullOrEmpty(candidateResult.Name))
                        {
                            candidateResultName = candidateResult.Name;
                        }

                        // Log the acquired state.
                        this.Logger(DLevel.Debug, "({0})candidateResult.Name = {1}", candidate.Name, candidateResultName);
                        this.Logger(DLevel.Debug, "({0})candidateResult.IsManagerAvailable = {1}", candidate.Name, candidateResult.IsManagerAvailable.ToString());
                        this.Logger(DLevel.Debug, "({0})candidateResult.Master = {1}", candidate.Name, candidateResult.Master.ToString());
                        this.Logger(DLevel.Debug, "({0})candidateResult.OSStatusResult = {1}", candidate.Name, candidateResult.OSStatusResult.ToString());
                        this.Logger(DLevel.Debug, "({0})candidateResult.DiskResult = {1}", candidate.Name, candidateResult.DiskResult.ToString());

                        if (!candidateResult.IsManagerAvailable)
                        {
                            // Fault Object machine is not applicable.
                            this.Logger(DLevel.Info, "({0})Invalid candidateResult.IsManagerAvailable = {1}", candidate.Name, candidateResult.IsManagerAvailable.ToString());
                            continue;
                        }

                        // Peers are tested the same way the target failed. When the OS was
                        // unreachable they are compared by OS ping, and when only the disk failed
                        // they are compared by disk access.
                        if (!checkOS)
                        {
                            if (candidateResult.OSStatusResult == ConnectionStatus.Failure)
                            {
                                this.Logger(DLevel.Info, "({0})Invalid candidateResult.OSStatusResult = {1}", candidate.Name, candidateResult.OSStatusResult.ToString());
                                errorMachineCount++;

                                // When the number of outage machines reaches the majority, stop investigating and proceed to next processing.
                                if (errorMachineCount >= majority)
                                {
                                    break;
                                }

                                continue;
                            }

                            // Statuses other than Failure or Success count as neither error nor
                            // valid.
                            if (candidateResult.OSStatusResult == ConnectionStatus.Success)
                            {
                                this.Logger(DLevel.Info, "({0})Valid candidateResult.OSStatusResult = {1}", candidate.Name, candidateResult.OSStatusResult.ToString());
                                validCount++;

                                // When enough machines respond, stop investigating and proceed to next processing.
                                if (validCount >= errorIgnoreCount)
                                {
                                    break;
                                }
                            }

                            continue;
                        }
                        else if (!checkDisk)
                        {
                            // Disk Access fault.
                            if (candidateResult.DiskResult == DiskAccessStatus.Failure)
                            {
                                this.Logger(DLevel.Info, "({0})Invalid candidateResult.DiskResult = {1}", candidate.Name, candidateResult.DiskResult.ToString());
                                errorMachineCount++;

                                // When the number of outage machines reaches the majority, stop investigating and proceed to next processing.
                                if (errorMachineCount >= majority)
                                {
                                    break;
                                }

                                continue;
                            }

                            // Disk Access success.
                            if (candidateResult.DiskResult == DiskAccessStatus.Success)
                            {
                                this.Logger(DLevel.Info, "({0})Valid candidateResult.DiskResult = {1}", candidate.Name, candidateResult.DiskResult.ToString());
                                validCount++;

                                // When enough machines respond, stop investigating and proceed to next processing.
                                if (validCount >= errorIgnoreCount)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // Only peers that gave a decisive answer are counted. This total sets the
                    // final vote threshold.
                    int investigatedMachineCount = errorMachineCount + validCount;

                    // To be compatible with the environment composed of two machines(one primary and one backup machine), when the number of investigated machines is 2 or more, it is judged by the majority of those numbers.
                    // When the number of investigated machines is 1, it is judged by the number.
                    //
                    // In other word majority is set as follow.
                    // If the number of investigated machines is equal to or over 2, divide the number by 2.
                    // If the number of investigated machines is 1, set 1.
                    // If the number of investigated machines is 0, keep the current value.
                    if (investigatedMachineCount >= 2)
                    {
                        majority = investigatedMachineCount / 2;
                    }
                    else if (investigatedMachineCount == 1)
                    {
                        majority = 1;
                    }

                    // In a not supported environment, equates the number of operating machines with a threshold value in a registry.
                    int valErrorMachineCount;
                    // A readable InvestigateErrorMachineCount registry value overrides the
                    // computed threshold in all cases.
                    if (this.GetRegistryKey("InvestigateErrorMachineCount", out valErrorMachineCount))
                    {
                        majority = valErrorMachineCount;
                    }

                    this.Logger(DLevel.Info, "ErrorMachineCount = {0},majority = {1}", errorMachineCount.ToString(), majority.ToString());
                    // When no peer answered, or too few peers show the same failure, the problem
                    // is judged local to the target and it is powered off. Otherwise the failure
                    // looks shared and the step stops.
                    if (investigatedMachineCount == 0 || errorMachineCount < majority)
                    {
                        this.StatusDescription = string.Format(Resource.Investigate_SingleFault, machine.Name);
                        this.SetReturnValue(POWEROFF, true);
                    }
                    else
                    {
                        this.ThrowFailOperationException(string.Format(Resource.Investigate_MultipleFault, machine.Name, errorMachineCount.ToString()));
                    }
                }
            }
            finally
            {
                // Runs even when an exception or cancellation occurs. lockObject is null only if
                // the exception came before it was assigned, and in that case no count was taken.
                lock (LockGroupList)
                {
                    if (lockObject != null)
                    {
                        // A count of 1 means this job is the last user, so the entry is removed
                        // instead of being left at zero.
                        if (lockObject.Count == 1)
                        {
                            this.Logger(DLevel.Info, "removed GroupLockObject.guid ={0}", serverGroup.ElementId.ToString());
                            LockGroupList.Remove(serverGroup.ElementId);
                        }
                        else
                        {
                            lockObject.Count -= 1;
                            this.Logger(DLevel.Info, "reduced Count of GroupLockObject. Count ={0}", lockObject.Count.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public override void Cancel()
        {
            /*
             * Does not specialize polling wait end processing
             * (there is nothing but acquiring a state by a provider when an investigation exceeds the ping survival check time-out on a provider.)
             */
            base.Cancel();
        }

        #region Method
        /// <summary>
        /// To check the faulty location.
        /// </summary>
        /// <param name="machine">Information about the target machine.</param>
        /// <returns>Processed result.</returns>
        private InvestigateResult Investigate(Model.Machine machine)
        {
            // Asks for agent and BMC investigators. With none available, the machine is reported
            // as not supported (null).
            IInvestigateMachine[] diagnosisMachine = OperationFactory.InvestigateMachine(machine, InvestigateTargetType.AgentAndBMC, new object[0]);
            if (diagnosisMachine == null || diagnosisMachine.Length <= 0)
            {
                return null;
            }

            foreach (IInvestigateMachine diagnosisOperation in diagnosisMachine)
            {
                this.Operation = diagnosisOperation;

                try
                {
                    // Cancellation propagates. Any other provider failure is reported as null, the
                    // same as an unsupported machine.
                    this.providerOperation.InvokeOperation(diagnosisOperation, this);
                }
                catch (CancelException)
                {
                    throw;
                }
                catch
                {
                    return null;
                }

                if (diagnosisOperation.Result == null)
                {
                    // If it is not a normal result, it is caused by a defect in a bug of a provider or an OS of the management domain.
                    this.Logger(DLevel.Fatal, "Get invalid result.");
                }

                // Only the first investigator's result is used, and it may be null after the fatal
                // log.
                return diagnosisOperation.Result;
            }

            return null;
        }

        /// <summary>
        /// Runs the sensor investigation as a nested part on the same job and stage. It forwards
        /// that part's status messages to this part.
        /// </summary>
        private bool InvestigateSensor(Model.Machine machine)
        {
            InvestigateMachine investigator = new InvestigateMachine();
            Dictionary<string, object> investigatorParameters = new Dictionary<string, object>();
            var invParams = new DiagnosisAll();
            
            object[] param = { invParams };

            investigatorParameters.Add(MACHINE, machine);
            investigatorParameters.Add(INVESTIGATETYPE, InvestigateTargetType.Sensor);
            investigatorParameters.Add(INVESTIGATEPARAMETER, param);
            investigatorParameters.Add(ISFAULTED, false);

            investigator.SetPartsParameter(this.JobId, this.stage, investigatorParameters);
            investigator.StatusDescriptionWithLevelEventHandler += this.UpdateDescriptionWithLevel;
            investigator.StatusDescriptionEventHandler += this.UpdateDescription;
            investigator.Invoke();

            // The nested part reports through ISFAULTED, which is seeded false above. The returned
            // value is not used by Invoke.
            bool ret = (bool)investigator.PartsParameters[ISFAULTED];

            return ret;
        }

        /// <summary>
        /// Gets DWORD values from the registry.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Obtained value.</param>
        /// <returns>Result.</returns>
        private bool GetRegistryKey(string key, out int value)
        {
            // Any failure returns false with -1. This covers a missing subkey (null regKey) and a
            // missing value, where the "invalid value" default cannot convert to an integer.
            // Callers then keep their defaults.
            try
            {
                using (RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence", false))
                {
                    value = Convert.ToInt32(regKey.GetValue(key, "invalid value"));
                    return true;
                }
            }
            catch (Exception)
            {
                value = -1;
                return false;
            }
        }

        /// <summary>
        /// Updates status description.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            // Only messages that come from a part are forwarded. Other senders or argument types
            // are ignored.
            MessageEventArgs log = args as MessageEventArgs;

            if (log == null)
            {
                return;
            }

            PartBase sendPart = sender as PartBase;

            if (sendPart == null)
            {
                return;
            }

            this.StatusDescriptionWithLevel(sender, log);
        }

        /// <summary>
        /// Updates status description.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void UpdateDescription(object sender, EventArgs args)
        {
            PartBase partBase = sender as PartBase;

            if (partBase == null)
            {
                return;
            }

            this.StatusDescription = partBase.StatusDescription;
        }
        #endregion

        #region private
        /// <summary>
        /// A lock object per server group with a count of the jobs currently using it. It is
        /// created with Count 1 for its first user.
        /// </summary>
        private class GroupLockObject
        {
            public int Count { get; set; }
            public GroupLockObject()
            {
                Count = 1;
            }
        }

        /// <summary>
        /// Static, so every instance of this part in the process shares the group locks. Access is
        /// only under lock on this dictionary.
        /// </summary>
        private static Dictionary<Guid, GroupLockObject> LockGroupList = new Dictionary<Guid, GroupLockObject>();

        #endregion
    }
}
