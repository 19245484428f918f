/*
 * Lists named machine profiles visible to the tenant of a target server group, each annotated with
 * an estimated allocation taken from a resource pool. The pool must exist, or ArgumentException is
 * thrown. The tenant ID comes from the target group when that group is found. The pool summary is
 * retrieved once, and then each named profile passes a null check, a named-flag check and a tenant
 * filter. Each profile that passes gets an "Estimated" extended parameter whenever the pool
 * returns an estimate.
 */
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    using MachineProfile = ZenvoNor.Model.MachineProfile;
    using MachineProfileSetting = ZenvoNor.Model.MachineProfileSetting;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// <para>Implements the behavior of Enumerating Named Machine Profiles.</para>
    /// </summary>
    class EnumerateNamedMachineProfileWithEstimated
        : OperationContract<IEnumerable<MachineProfile>>
    {

        /// <summary>
        /// Only the pool ID goes through ParameterList; the group ID is kept in the targetGroupId
        /// field instead.
        /// </summary>
        private const string resourcePooolIdParamKey = "ResourcePoolId";
        /// <summary>
        /// Overwritten by the constructor with the group whose tenant restricts the profile list.
        /// </summary>
        private Guid targetGroupId = new Guid();
        /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }
        /// <summary>
        ///  Constructor.
        /// </summary>
        public EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePooolId)
        {
            this.ParameterList[resourcePooolIdParamKey] = resourcePooolId;
            this.targetGroupId = groupId;
        }
        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<MachineProfile> InvokeImpl()
        {

            List<MachineProfile> list = new List<MachineProfile>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {

                ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound daoResourcePoolCompound = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound>();

                ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting>();
                Guid resourcePoolIdValue = (Guid)ParameterList[resourcePooolIdParamKey];
                ResourcePoolCompound resourcePoolComp = daoResourcePoolCompound.Read(resourcePoolIdValue);
                if (resourcePoolComp == null)
                {
                    throw new ArgumentException(
                                string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));
                }

                String tenantIdString = "";

                // If no group is found, tenantIdString stays empty and the filter below treats the
                // request as having no tenant.
                ServerGroup targetGroup = serverGroupDao.Read(targetGroupId);
                if (targetGroup != null)
                {
                    tenantIdString = ProfileUtility.GetTenantIdByTargetId(session, targetGroup.Identifier, ElementType.ServerGroup);
                }


                // Runs once on the pool compound, before any per-profile estimate is read from it
                // inside the loop.
                ResourcePoolUtility.RetrieveResourcePoolSummary(session, resourcePoolComp);

                foreach (MachineProfileSetting setting in dao.EnumerateNamedMachineProfile())
                {

                    // Settings without a MachineProfile, without a ComputerSystemProfile, or with
                    // NamedFlag false are skipped.
                    if (setting.MachineProfile == null)
                        continue;

                    if (setting.MachineProfile.ComputerSystemProfile == null)
                        continue;

                    if (setting.MachineProfile.ComputerSystemProfile.NamedFlag == false)
                        continue;

                    // When a tenant is known, only profiles of another tenant are dropped. With
                    // tenant "t1", profiles tagged "t1" or untagged are kept and a profile tagged
                    // "t2" is skipped.
                    if (string.IsNullOrEmpty(tenantIdString) == false
                        && string.IsNullOrEmpty(setting.MachineProfile.ComputerSystemProfile.TenantId) == false
                        && tenantIdString != setting.MachineProfile.ComputerSystemProfile.TenantId)
                    {
                        continue;
                    }

                    // When no tenant is known, only profiles with no tenant ID pass.
                    if (string.IsNullOrEmpty(tenantIdString) == true
                        && string.IsNullOrEmpty(setting.MachineProfile.ComputerSystemProfile.TenantId) == false)
                    {
                        continue;
                    }




                    //ResourceAllocation
                    EstimatedAllocation isAllocationValue;
                    // A null estimate leaves the profile without an "Estimated" entry, but the
                    // profile is still listed.
                    isAllocationValue = daoResourcePoolCompound.GetEstimatedAllocation(resourcePoolComp, setting.MachineProfile);
                    if (isAllocationValue != null)
                    {

                        string retStr = isAllocationValue.Value.ToString();
                        // Negative values are reported as an empty string: an estimate of 3 gives
                        // "3", while -1 gives "".
                        if (isAllocationValue.Value < 0)
                            retStr = string.Empty;

                        setting.MachineProfile.ComputerSystemProfile.ExtendedParameters.Add("Estimated",
                        retStr);

                    }

                    // Every profile that passed the filters is returned, whether or not an
                    // estimate was attached.
                    list.Add(setting.MachineProfile);
                }
            }

            return list;
        }
    }
}
