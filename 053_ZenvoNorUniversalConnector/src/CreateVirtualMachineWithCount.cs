/*
 * Builds a job that creates a given number of virtual machines in one server group, optionally
 * using a VMS manager machine and a source disk partition. The constructor stores the arguments in
 * ParameterList and leaves out an empty machine or disk identifier. GetActionOrder reads them
 * back, validates the group and count, loads the group, machine and disk in one transaction,
 * checks the caller's authority and emits one create order per machine. InvokeImpl runs those
 * orders as a Job, and GetResult returns the job id, rethrowing the first action's exception when
 * the job ran synchronously.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    ///   create vm in a group with count
    /// </summary>
    internal class CreateVirtualMachineWithCount : JobOperation<string>
    {
        /// <summary>
        /// Keys into ParameterList; the constructor writes and GetActionOrder reads under the same
        /// keys, so changing one side alone makes the lookups and casts fail.
        /// </summary>
        private const string vmNameParamKey = "vmName";
        private const string serverGroupIdentifierParamKey = "serverGroupIdentifier";
        private const string machineVmsIdentifierParamKey = "machineVmsIdentifier";
        private const string vmfsIdentifierParamKey = "vmfsIdentifier";
        private const string countParamKey = "count";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="vmName">vm name</param>
        /// <param name="serverGroupIdentifier">group id</param>
        /// <param name="machineVmsIdentifier">vms machine</param>
        /// <param name="vmfsIdentifier">vmfs disk</param>
        /// <param name="count">vm count</param>
        public CreateVirtualMachineWithCount(
            string vmName,
            Guid serverGroupIdentifier,
            Guid machineVmsIdentifier,
            Guid vmfsIdentifier,
            int count)
        {
            this.ParameterList[vmNameParamKey] = vmName;
            this.ParameterList[serverGroupIdentifierParamKey] = serverGroupIdentifier;

            // An empty identifier is not stored, so GetActionOrder uses ContainsKey to tell "not
            // given" apart and falls back to Guid.Empty.
            if (machineVmsIdentifier != Guid.Empty)
            {
                this.ParameterList[machineVmsIdentifierParamKey] = machineVmsIdentifier;
            }

            if (vmfsIdentifier != Guid.Empty)
            {
                this.ParameterList[vmfsIdentifierParamKey] = vmfsIdentifier;
            }

            // The count is stored as given; zero or negative values are rejected later in
            // GetActionOrder, not at construction.
            this.ParameterList[countParamKey] = count;
        }

        /// <summary>
        /// Get Actions
        /// </summary>
        /// <returns>actions</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // The constructor always writes the name, group and count, so these direct casts find
            // their keys; only the two optional identifiers need ContainsKey guards.
            string vmName = (string)this.ParameterList[vmNameParamKey];
            Guid serverGroupIdentifier = (Guid)this.ParameterList[serverGroupIdentifierParamKey];

            Guid machineVmsIdentifier = Guid.Empty;
            if (this.ParameterList.ContainsKey(machineVmsIdentifierParamKey))
            {
                machineVmsIdentifier = (Guid)this.ParameterList[machineVmsIdentifierParamKey];
            }

            Guid vmfsIdentifier = Guid.Empty;
            if (this.ParameterList.ContainsKey(vmfsIdentifierParamKey))
            {
                vmfsIdentifier = (Guid)this.ParameterList[vmfsIdentifierParamKey];
            }

            int count = (int)this.ParameterList[countParamKey];


            Logger.DebugLogging(DLevel.POINT, "vm name                     : " + vmName);
            Logger.DebugLogging(DLevel.POINT, "ServerGroup Identifier      : " + serverGroupIdentifier);
            Logger.DebugLogging(DLevel.POINT, "VMS Machine Identifier      : " + machineVmsIdentifier);
            Logger.DebugLogging(DLevel.POINT, "VMFS Identifier             : " + vmfsIdentifier);
            Logger.DebugLogging(DLevel.POINT, "count                       : " + count);

            // Validation runs after the debug logging, so a rejected value still appears in the
            // log.
            if (serverGroupIdentifier == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage,
                        serverGroupIdentifierParamKey));
            }

            // For example, a count of 0 or -1 throws with the count key name in the message, while
            // a count of 1 goes on to build one create order.
            if (count <= 0)
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage,
                        countParamKey));
            }

            // group
            ServerGroup group = new ServerGroup();
            
            // vms server
            Machine sourceVms = null;
            
            // src disk
            DiskPartition sourceDisk = null;
            string groupName = "";
            string vmsName = "";
            string diskName = "";

            // The transaction is only used to load the group, machine and disk that the orders
            // need; nothing is written or committed in it.
            using (Transaction context = Cmdb.Default.GetTransaction())
            {
                // prepare daos
                Dao.ServerGroup sgDao = context.GetDao<Dao.ServerGroup>();
                Dao.DiskPartition diskDao = context.GetDao<Dao.DiskPartition>();
                Dao.Machine machineDao = context.GetDao<Dao.Machine>();

                group = sgDao.Read(serverGroupIdentifier);
                if (group == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }

                // get full group path
                groupName = sgDao.GetFullPath(group);

                // A root group is checked against itself; any other group is checked through its
                // parent, so a group G under parent P is authorized on P's identifier.
                Guid checkGroupId = group.Identifier; // Operation target
                if (group.Type != ServerGroupType.Root)
                {
                    checkGroupId = group.ParentGroupId;
                }
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3),
                    new List<Guid> { checkGroupId }, ElementType.ServerGroup, UserAccountType.Operators, true);

                // vms
                if (machineVmsIdentifier != Guid.Empty)
                {
                    sourceVms = machineDao.Read(machineVmsIdentifier);
                    vmsName = ", VMS Manager is " + sourceVms.Name;
                }

                // disk
                if (vmfsIdentifier != Guid.Empty)
                {
                    // A disk that is not found leaves sourceDisk null and diskName empty instead
                    // of throwing, so the orders are built without a source disk.
                    sourceDisk = diskDao.Read(vmfsIdentifier);
                    if (sourceDisk != null)
                    {
                        diskName = ", Disk is " + sourceDisk.Name;
                    }
                }
            }

            // create VirtualMachine 
            Machine dest = new Machine();

            // A null or empty vmName with a count of 1 also leaves the name unset.
            if (!string.IsNullOrEmpty(vmName) && count == 1)
            {
                // 単VMの生成で、vm名がある場合だけ設定
                //複数作る場合はdestのNameは使用しない
                dest.Name = vmName;
            }

            // The loop index becomes each order's index argument, so a count of 3 produces orders
            // with indexes 0, 1 and 2.
            List<ActionOrder> actions = new List<ActionOrder>();
            for (int i = 0; i < count; i++)
            {
                ActionOrder action = ActionOrder.CreateMachineToGroupOrder(Guid.Empty, i,
                    group, dest, null, sourceVms, sourceDisk, false, false, null);

                actions.Add(action);
            }

            // With group path P and only a VMS name V given, this yields "Group is P, VMS Manager
            // is V"; an empty name part adds nothing.
            string targetString = string.Format(CultureInfo.CurrentCulture,
                "Group is {0}{1}{2}", groupName, (string.IsNullOrEmpty(vmsName) ? "" : vmsName),(string.IsNullOrEmpty(diskName) ? "" : diskName));

            Logger.DebugLogging(DLevel.POINT, "ActionOrder.CreateMachineToGroup: " + targetString);
            // The event history can be null, in which case an empty message is written before the
            // parenthesized target text.
            ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.INFORMATION, string.Format(
                CultureInfo.CurrentCulture,
                "{0} ({1})",
                EventData.EventHistory != null ? EventData.EventHistory.Message : string.Empty,
                targetString));


            return actions.ToArray();
        }

        /// <summary>
        ///   Invoke the operation and return the result.
        /// </summary>
        /// <returns>result</returns>
        protected override string InvokeImpl()
        {
            // GetActionOrder runs while the Job is built, so its validation and authority
            // exceptions surface from InvokeImpl before DoJob is called.
            EventBase[] events = new[] { this.EventData };
            Job job = new Job(events, this.GetActionOrder());
            // The job is started with IsSync, like DeleteRunningVirtualMachines.
            job.DoJob(IsSync);
            return this.GetResult(job);
        }

        /// <summary>
        /// Get result.
        /// </summary>
        /// <param name="job">job</param>
        /// <returns>result</returns>
        protected override string GetResult(Job job)
        {
            // The exception is rethrown only in synchronous mode, and only from the first action
            // frame; in asynchronous mode the job id is returned whatever happens to the actions
            // later.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }

            Logger.DebugLogging(DLevel.POINT, "JobId : " + job.JobId);

            return job.JobId;
        }
    }
}
