/*
 * Returns the stored machine profile of each running machine behind the hosts of a server group,
 * keyed by machine detail. A Service target gives an empty result. In one transaction, running
 * machines are indexed by id. The group's hosts are walked through
 * SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup, which also fills
 * hostRelatedMachine, and the machine profile of each running host's machine is read. Profiles are
 * then re-keyed from machine id to MachineDetail inside the same transaction; ids without a detail
 * entry are dropped.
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
    internal class EnumerateVMResourceInfo : OperationContract<Dictionary<MachineDetail, MachineProfile>>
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

        public EnumerateVMResourceInfo(ElementType type, Guid targetId)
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

        protected override Dictionary<MachineDetail, MachineProfile> InvokeImpl()
        {
            Dictionary<MachineDetail, MachineProfile> resultDictionary = new Dictionary<MachineDetail, MachineProfile>();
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

            // Filled by the shared utility with machine id to MachineDetail entries; it supplies
            // the keys of the returned dictionary.
            Dictionary<Guid, MachineDetail> hostRelatedMachine;
            using (Transaction myscope = Cmdb.Default.GetTransaction())
            {
                // Get the DAO
                Dao.MachineProfile profileDao = myscope.GetDao<Dao.MachineProfile>();
                Dao.Machine machineDao = myscope.GetDao<Dao.Machine>();
                hostRelatedMachine = new Dictionary<Guid, MachineDetail>();


                // Machine id to stored profile, filled only for running machines whose profile
                // could be read.
                Dictionary<Guid, MachineProfile> vmResourceDic = new Dictionary<Guid, MachineProfile>();
                Dictionary<Guid, Machine> runningMachineDic = new Dictionary<Guid, Machine>();
                foreach (Machine machine in machineDao.EnumerateRunning())
                {
                    runningMachineDic[machine.Identifier] = machine;
                }

                // Hosts with no machine id, with a machine that is not running, or with no stored
                // profile add nothing to vmResourceDic.
                SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup(myscope, targetId, hostRelatedMachine, delegate(ServerDefinition host)
                {
                    // If the machine ID host is empty, then skip
                    if (host.MachineId == Guid.Empty)
                    {
                        return;
                    }

                    MachineProfile vmProfile = new MachineProfile();
                    // If the machine is not running, the off-line
                    if (runningMachineDic == null || !runningMachineDic.ContainsKey(host.MachineId))
                    {
                        return ;
                    }
                    // Get machineDetail from CMDB
                    vmProfile = profileDao.GetMachineProfile(runningMachineDic[host.MachineId]);
                    if (vmProfile == null) {
                        return;
                    }
                    vmResourceDic[host.MachineId] = vmProfile;

                    return;
                });

               // Return to the result structure was converted
                foreach (Guid id in vmResourceDic.Keys)
                {
                    if (hostRelatedMachine.ContainsKey(id))
                    {
                        resultDictionary[hostRelatedMachine[id]] = vmResourceDic[id];
                    }
                }
            }

            return resultDictionary;
        }

        #endregion
    }
}
