/*
 * Gathers CPU, memory, disk I/O and network I/O summaries for the running machines behind the
 * hosts of a server group, keyed by machine detail. A Service target gives an empty result. In one
 * transaction, running machines are indexed by id. The group's hosts are then walked through
 * SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup, which also fills
 * hostRelatedMachine, and the running machine of each host is collected. The summary operations
 * from OperationFactory then run concurrently. Their results, keyed by machine id, are mapped back
 * to MachineDetail entries, and ids without an entry are dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    [SuppressMessage("Microsoft.Usage", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "Instanciated in reflection.")]
    internal class EnumerateVMPerformanceInfo : OperationContract<Dictionary<MachineDetail, MachineSummary>>
    {
        #region OperationContract abstract implementation

        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupUser; }
        }

        #endregion


        #region Private

        private ElementType type;
        private Guid targetId = Guid.Empty;

        #endregion


        #region Constructor

        public EnumerateVMPerformanceInfo(ElementType type, Guid targetId)
        {
            this.type = type;
            this.targetId = targetId;
        }

        #endregion


        #region OperationContract override

        /// <summary>
        /// Any type other than ServerGroup or Service is rejected before InvokeImpl runs.
        /// </summary>
        protected override void ValidateParameter()
        {
            if (this.type != ElementType.ServerGroup && this.type != ElementType.Service
                && this.type != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        protected override Dictionary<MachineDetail, MachineSummary> InvokeImpl()
        {
            Dictionary<MachineDetail, MachineSummary> resultDictionary = new Dictionary<MachineDetail, MachineSummary>();
            if (this.type == ElementType.Service)
            {
                // Since it is not a group, they return an empty result
                return resultDictionary;
            }

            if (this.type == ElementType.ServerGroup)
            {
                // convert the specified ID is a global group
                this.type = ElementType.ServerGroup;
            }

            List<Machine> machineList = new List<Machine>();
            // Filled by the shared utility with machine id to MachineDetail entries; used at the
            // end to turn summaries keyed by machine id into the returned keys.
            Dictionary<Guid, MachineDetail> hostRelatedMachine = new Dictionary<Guid, MachineDetail>();
            using (Transaction myscope = Cmdb.Default.GetTransaction())
            {
                // Get the DAO
                Dao.Machine machineDao = myscope.GetDao<Dao.Machine>();
                Dao.ServerDefinition hostDao = myscope.GetDao<Dao.ServerDefinition>();

                // Paddle as a machine Dictionary to all the Machine
                Dictionary<Guid, Machine> runningMachineDic = new Dictionary<Guid, Machine>();
                // Running machines are indexed once, so each host check below is a dictionary
                // lookup; a repeated id keeps the last machine.
                foreach (Machine machine in machineDao.EnumerateRunning())
                {
                    runningMachineDic[machine.Identifier] = machine;
                }
                // Hosts with no machine id, or whose machine is not running, add nothing, so
                // offline machines get no summary.
                SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup(myscope, targetId, hostRelatedMachine, delegate(ServerDefinition host)
                {
                    // If the machine ID host is empty, then skip
                    if (host.MachineId == Guid.Empty)
                    {
                        return;
                    }
                    // If the machine is not running, the off-line
                    if (runningMachineDic == null || !runningMachineDic.ContainsKey(host.MachineId))
                    {
                        return;
                    }
                    // Add the running machine
                    machineList.Add(runningMachineDic[host.MachineId]);
                });
            }
            // Obtain performance information
            IGetMachineSummary[] operationList = OperationFactory.GetMachineSummary(machineList,MachineSummaryScope.Cpu|MachineSummaryScope.Memory|MachineSummaryScope.DiskIo|MachineSummaryScope.NetIo);
            // Execute
            if (operationList.Length > 0)
            {
                // All but the last operation start asynchronously, the last runs on this thread,
                // then the others are awaited; with three operations, 0 and 1 start, 2 runs, then
                // 0 and 1 are waited on. With none, the result is empty.
                for (int i = 0; i < operationList.Length - 1; i++)
                {
                        operationList[i].InvokeAsync();
                }
                operationList[operationList.Length - 1].Invoke();
                for (int i = 0; i < operationList.Length - 1; i++)
                {
                        operationList[i].WaitAsync();
                }
            }

            // Creating a dictionary of the results of
            Dictionary<Guid, MachineSummary> resultsDictionary = new Dictionary<Guid, MachineSummary>();
            // The first operation that recorded an exception aborts the whole call, and summaries
            // already collected are discarded.
            foreach(IGetMachineSummary operation in operationList)
            {
                if (operation.Exception != null)
                {
                    throw operation.Exception;
                }
                if (operation.MachineSummary != null)
                {
                    foreach (KeyValuePair<Guid, MachineSummary> entry in operation.MachineSummary)
                    {
                        // When two operations report the same machine id, the later one's summary
                        // is kept.
                        resultsDictionary[entry.Key] = entry.Value;
                    }
                }
            }

            // Return to the result structure was converted
            foreach (Guid id in resultsDictionary.Keys)
            {
                // Summaries for machine ids that have no MachineDetail entry are left out of the
                // result.
                if (hostRelatedMachine.ContainsKey(id))
                {
                    resultDictionary[hostRelatedMachine[id]] = resultsDictionary[id];
                }
            }
            return resultDictionary;
        }

        #endregion
    }
}
