/*
 * Deletes named custom (host) profiles by identifier in one committed transaction while holding a
 * lock on the UniversalConnectorServer type. Each identifier is looked up, and any that is not
 * found or not flagged as named is skipped without an error. The rest are checked for related
 * profiles, detached from their tenant group when they belong to a tenant pool, and collected for
 * one batch delete. The names of the collected profiles are written to the result log after the
 * lock is released.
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
    /// Delete host profile
    /// </summary>
    internal class DeleteHostProfile : OperationContract<object>
    {
        private const string hostProfileIdParamKey = "hostProfileId";

        /// <summary>
        /// The same list is stored in ParameterList and here; InvokeImpl iterates this field.
        /// </summary>
        private List<Guid> hostProfileIdList;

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
        /// <param name="hostProfileIdList">hostProfileIdList</param>
        public DeleteHostProfile(List<Guid> hostProfileIdList)
        {
            this.ParameterList[hostProfileIdParamKey] = hostProfileIdList;
            this.hostProfileIdList = hostProfileIdList;
        }

        /// <summary>
        /// Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            var targets = new List<string>();
            // Locking the type object serializes this work with any other code that locks the same
            // type, such as DeleteNamedMachineProfile.
            lock (typeof(UniversalConnectorServer))
            {
                using (var context = Cmdb.Default.GetTransaction())
                {
                    var cdProfileDao = context.GetDao<Dao.CustomProfile>();
                    var dao = context.GetDao<Dao.ServerGroup>();
                    var namedCustomProfileList = new List<CustomProfile>();
                    foreach (var hostProfileId in hostProfileIdList)
                    {
                        // delete record of host_profile
                        var namedCustomProfile = cdProfileDao.Find(hostProfileId);
                        // Profiles that are missing or not flagged as named are neither deleted
                        // nor listed among the log targets.
                        if (namedCustomProfile != null && namedCustomProfile.OsCustomSetting.NamedFlag)
                        {
                            // This check runs before the profile is detached or queued, so if it
                            // throws, the loop stops before Commit is reached.
                            ProfileUtility.CheckRelateProfile(context, ElementType.CustomProfile, namedCustomProfile.Identifier, namedCustomProfile.ProfileName);
                            // A detach happens only for a tenant-pool profile with a non-empty
                            // TenantId; if the tenant group cannot be found, the profile is still
                            // queued for deletion.
                            if (namedCustomProfile.OsCustomSetting.ResourcePoolType == ResourcePoolType.Tenant
                                && !string.IsNullOrEmpty(namedCustomProfile.OsCustomSetting.TenantId))
                            {
                                // When copied by editing at tenant
                                ServerGroup tenant = ProfileUtility.GetTenant(context, namedCustomProfile.OsCustomSetting.TenantId);
                                if (tenant != null)
                                {
                                    dao.Detach(tenant, namedCustomProfile.Identifier);
                                }
                            }
                            namedCustomProfileList.Add(namedCustomProfile);
                            targets.Add(namedCustomProfile.ProfileName);
                        }
                    }
                    // All collected profiles are removed in one batch call followed by a single
                    // Commit; when nothing was collected, the call receives an empty list.
                    cdProfileDao.DeleteNamedCustomProfile(namedCustomProfileList);
                    context.Commit();
                }
            }
            // add result log
            InformationLog(
                level: EventHistoryLevel.INFORMATION,
                message: ActionLog.GetMessageWithTarget(this.EventData.EventHistory,
                     Resource.TargetHostProfile,
                     ActionLog.GetTargets(targets),
                     Resource.ActionDelete));

            return null;
        }
    }
}
