/*
 * Deletes named machine profiles by identifier inside a single committed transaction, holding the
 * same UniversalConnectorServer type lock used by DeleteHostProfile. For each identifier the
 * profile is found; those that are missing or not flagged as named are skipped. The others are
 * checked for related profiles and detached from a tenant group when they are tenant-pool copies,
 * then collected. One batch delete and a commit follow, and a result log lists the deleted profile
 * names.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Delete machine profile
    /// </summary>
    internal class DeleteNamedMachineProfile : OperationContract<object>
    {
        private const string machineProfileIdListParamKey = "machineProfileIdList";

        /// <summary>
        /// InvokeImpl iterates this field, which holds the same list that the constructor also
        /// stores in ParameterList.
        /// </summary>
        private List<Guid> sourceMachineProfileIdList;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineProfileIdList">List id of machine profile</param>
        public DeleteNamedMachineProfile(List<Guid> machineProfileIdList)
        {
            this.ParameterList[machineProfileIdListParamKey] = machineProfileIdList;
            this.sourceMachineProfileIdList = machineProfileIdList;
        }

        /// <summary>
        /// Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            var targets = new List<string>();
            // The type lock keeps this deletion from running at the same time as other code that
            // locks UniversalConnectorServer.
            lock (typeof(UniversalConnectorServer))
            {
                using (var context = Cmdb.Default.GetTransaction())
                {
                    var cmProfileDao = context.GetDao<Dao.MachineProfile>();
                    var serverGroupDao = context.GetDao<Dao.ServerGroup>();
                    var namedMachineProfileList = new List<MachineProfile>();
                    foreach (Guid machineProfileId in this.sourceMachineProfileIdList)
                    {
                        // delete record of machine_profile
                        var namedMachineProfile = cmProfileDao.Find(machineProfileId);
                        // Only profiles that exist and carry the NamedFlag on their
                        // ComputerSystemProfile are processed; the rest are dropped without an
                        // error and without a log entry.
                        if (namedMachineProfile != null && namedMachineProfile.ComputerSystemProfile.NamedFlag)
                        {
                            // If the related-profile check throws, the loop ends before Commit, so
                            // the batch delete below never runs.
                            ProfileUtility.CheckRelateProfile(context, ElementType.MachineProfile, namedMachineProfile.Identifier, namedMachineProfile.ProfileName);
                            // Tenant detaching requires both a Tenant resource pool and a
                            // non-empty TenantId; a tenant that is not found skips the detach but
                            // not the deletion.
                            if (namedMachineProfile.ComputerSystemProfile.ResourcePoolType == ResourcePoolType.Tenant
                                && !string.IsNullOrEmpty(namedMachineProfile.ComputerSystemProfile.TenantId))
                            {
                                // When copied by editing at tenant
                                ServerGroup tenant = ProfileUtility.GetTenant(context, namedMachineProfile.ComputerSystemProfile.TenantId);
                                if (tenant != null)
                                {
                                    serverGroupDao.Detach(tenant, namedMachineProfile.Identifier);
                                }
                            }
                            namedMachineProfileList.Add(namedMachineProfile);
                            targets.Add(namedMachineProfile.ProfileName);
                        }
                    }
                    // The deletion is a single batch over the collected list, committed together
                    // with any detaches made in the loop.
                    cmProfileDao.DeleteNamedMachineProfile(namedMachineProfileList);
                    context.Commit();
                }
            }

            // add result log
            this.InformationLog(
                level: EventHistoryLevel.INFORMATION,
                message: ActionLog.GetMessageWithTarget(this.EventData.EventHistory,
                     Resource.TargetMachineProfile,
                     ActionLog.GetTargets(targets),
                     Resource.ActionDelete));

            return null;
        }
    }
}
