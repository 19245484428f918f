/*
 * Builds and runs a job that deletes virtual machines, either through one group-level order or
 * through one order per listed host. For a host list, GetActionOrder resolves each host to its
 * machine, records hosts without a machine in skipHostName, rejects any non-VM and filters the
 * machines by role authority, recording denied names. It then finds each VM's running group and
 * emits a delete order for it. InvokeImpl logs the skipped and denied names, runs the job and
 * writes the information log, then returns the job id through GetResult.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// delete running vm
    /// </summary>
    internal class DeleteRunningVirtualMachines : JobOperation<string>
    {
        /// <summary>
        /// The constructor always overwrites this default with its deleteDisk argument.
        /// </summary>
        private bool isDeleteDisk = true;

        private Guid targetGroupId;

        private List<Guid> targetHostIdList;

        /// <summary>
        /// Host names whose machine could not be read, joined with ", " (for example "h1, h2").
        /// </summary>
        private string skipHostName = "";

        /// <summary>
        /// Names of machines that the role check did not allow.
        /// </summary>
        List<string> skipedMachineNameList = new List<string>();    // Cannot act host id

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <param name="hostIdList">host list</param>
        /// <param name="deleteDisk">delete disk flag</param>
        public DeleteRunningVirtualMachines(Guid groupId, List<Guid> hostIdList, bool deleteDisk)
        {
            this.targetGroupId = groupId;
            this.targetHostIdList = hostIdList;
            this.isDeleteDisk = deleteDisk;
        }

        /// <summary>
        /// Get Actions
        /// </summary>
        /// <returns>actions</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            var actions = new List<ActionOrder>();

            using (var context = Cmdb.Default.GetTransaction())
            {
                Dao.ServerDefinition daoServerDefinition = context.GetDao<Dao.ServerDefinition>();
                Dao.Machine daoMachine = context.GetDao<Dao.Machine>();
                Dao.ServerGroup daoServerGrup = context.GetDao<Dao.ServerGroup>();

                int index = 0;
                List<string> succesNameList = new List<string>();

                Logger.DebugLogging(DLevel.POINT, string.Format(this.Culture, "DeleteDisk is " + this.isDeleteDisk.ToString()));

                // in case of deleting group
                if (this.targetGroupId != Guid.Empty)
                {
                    if (targetHostIdList == null || targetHostIdList.Count == 0)
                    {
                        var targetGroup = daoServerGrup.Read(targetGroupId);
                        if (targetGroup == null)
                        {
                            throw new ArgumentException(string.Format(
                            this.Culture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
                        }
                        Logger.DebugLogging(DLevel.POINT, string.Format(this.Culture, "ActionOrder.DeleteManagedVirtualMachineOrder: Group Name is {0}", targetGroup.Name));
                        
                        //target is group
                        ActionOrder action = ActionOrder.DeleteVirtualMachineOrder(Guid.Empty, index, targetGroup, null, isDeleteDisk, false, false);
                        action.Description += string.Format(this.Culture, " ({0})", targetGroup.Name);
                        action.Condition = PolicyActionCondition.Continue.ToString();

                        actions.Add(action);

                        return actions.ToArray();
                    }
                }

                // if hostId list null or empty, this method's implention is wrong
                if (targetHostIdList == null || targetHostIdList.Count == 0)
                {
                    throw new ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }

                var targetHostMap = new Dictionary<Guid, Machine>();    //target machine map
                var targetHostNameMap = new Dictionary<Guid, string>();  //target machine name map

                foreach (var sdef in daoServerDefinition.Enumerate(targetHostIdList))
                {
                    var targetHost = daoMachine.Read(sdef);
                    if (targetHost == null)
                    {
                        //cannot find machine
                        if (string.IsNullOrEmpty(this.skipHostName))
                        {
                            this.skipHostName += sdef.HostName;
                        }
                        else
                        {
                            this.skipHostName = this.skipHostName + ", " + sdef.HostName;
                        }
                        continue;

                    }
                    // in case of not a VM
                    if ((targetHost.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                    {
                        throw new ArgumentException(string.Format(
                            this.Culture,
                            Resource.ArgumentExceptionMessageServerNotVM));
                    }

                    // Both maps are keyed by machine identifier, not by the requested host id, and
                    // the authority result is compared against these machine ids.
                    targetHostNameMap[targetHost.Identifier] = sdef.HostName;
                    targetHostMap[targetHost.Identifier] = targetHost;
                }

                // check role,group
                var allowedVmIds = RoleUtility.CheckApiExecutionAuthority("deletevirtualmachine", new List<Guid>(targetHostMap.Keys), ElementType.Machine, UserAccountType.Operators, false);

                foreach (Guid hostId in targetHostMap.Keys)
                {
                    Machine targetHost = targetHostMap[hostId];
                    //  hostIDが操作の権限があるかどうか

                    if (allowedVmIds != null && !allowedVmIds.Contains(hostId))
                    {
                        skipedMachineNameList.Add(targetHost.Name);
                        continue;
                    }

                    // Each VM is deleted through its own running group; a VM without one throws
                    // and aborts the whole request.
                    ServerGroup targetGroupinnest = daoServerGrup.GetRunning(targetHost);
                    if (targetGroupinnest == null)
                    {
                        throw new ArgumentException(string.Format(
                        this.Culture,
                        Resource.ExecuteExceptionCannotDelete,
                        targetHost.Name));
                    }
                    Logger.DebugLogging(DLevel.POINT, string.Format(this.Culture,
                        "ActionOrder.DeleteManagedVirtualMachineOrder: Host Name is {0}, Machine is {1}",
                        (targetHostNameMap.ContainsKey(hostId) ? targetHostNameMap[hostId] : string.Empty), targetHost.Name));

                    // target is vm
                    ActionOrder action = ActionOrder.DeleteVirtualMachineOrder(Guid.Empty, index, targetGroupinnest, targetHost, isDeleteDisk, false, false);
                    action.Description += string.Format(this.Culture, " ({0})", targetHost.Name);
                    action.Condition = PolicyActionCondition.Continue.ToString();
                    actions.Add(action);

                    succesNameList.Add(targetHost.Name);
                    index++;
                }

                // logParameter, a base-class field, receives the deleted names joined with ", "
                // only when at least one order was built.
                if (succesNameList.Count > 0)
                {
                    this.logParameter = string.Format(this.Culture, "{0}", string.Join(", ", succesNameList.ToArray()));
                }
            }

            // When every host was skipped or denied, this throws with skipHostName, which is empty
            // if only the role check removed the machines.
            if (actions.Count == 0)
            {
                Logger.DebugLogging(DLevel.POINT, "Target == null");
                throw new ArgumentException(string.Format(
                    this.Culture,
                    Resource.ExecuteExceptionNotAction, this.skipHostName));
            }

            return actions.ToArray();
        }

        /// <summary>
        ///   Invoke the operation and return the result.
        /// </summary>
        /// <returns>result</returns>
        protected override string InvokeImpl()
        {
            EventBase[] events = new[] { this.EventData };
            Job job = new Job(events, this.GetActionOrder());
            // GetActionOrder has already run in the Job constructor call above, so both skip lists
            // are filled by the time they are checked here.
            if (!string.IsNullOrEmpty(this.skipHostName))
            {
                InformationLog(unchecked((EventHistoryLevel)(-1)), string.Format(
                        this.Culture,
                        Resource.ExecuteExceptionNotAction, this.skipHostName));
            }
            if (this.skipedMachineNameList != null && this.skipedMachineNameList.Count > 0)
            {
                InformationLog(unchecked((EventHistoryLevel)(-1)), string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ExecuteExceptionCannotActInRole, string.Join(",", this.skipedMachineNameList.ToArray())));
            }
            // The information log is written only after DoJob returns.
            job.DoJob(IsSync);
            OutputInformationLog();
            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.POINT, "JobId : " + job.JobId);
            }
            return this.GetResult(job);
        }

        /// <summary>
        /// Get result.
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>result</returns>
        protected override string GetResult(Job job)
        {
            // As in CreateVirtualMachineWithCount, only a synchronous run rethrows, and only the
            // first action frame's exception; otherwise the job id is returned.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }

            return job.JobId;
        }
    }
}
