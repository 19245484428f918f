using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Profile list information acquisition function.
    /// </summary>
    internal class EnumerateHostProfile : OperationContract<IEnumerable<CustomProfile>>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only listing, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        /// <summary>
        /// Name.
        /// </summary>
        protected override String Name
        {
            get { return apiName; }
        }

        #region internal parameters
        //Identifier
        private Guid targetId = Guid.Empty;

        /// <summary>
        /// This is used only to resolve the tenant, and only when targetId is not empty.
        /// </summary>
        private ElementType targetType;

        private String apiName = String.Empty;

        #endregion internal parameters

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetId">Identification of the assignment.</param>
        /// <param name="targetType">Type of assignment.</param>
        /// <param name="apiName">API name.</param>
        public EnumerateHostProfile(Guid targetId, ElementType targetType, String apiName)
        {
            this.targetId = targetId;
            this.targetType = targetType;
            this.apiName = apiName;
        }

        /// <summary>
        /// Operational function.
        /// </summary>
        /// <returns>Profile list information acquisition result.</returns>
        protected override IEnumerable<CustomProfile> InvokeImpl()
        {
            List<CustomProfile> retList = new List<CustomProfile>();

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                //A list of persona.
                ConfigurationManagement.Dao.CustomProfile dao = trans.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                // This stays null when no target is given, or when no tenant is resolved for the
                // target.
                String tenantId = null;
                // Eligibility criteria associated with any need to find the tenant ID.
                if (targetId != Guid.Empty)
                {
                    tenantId = ProfileUtility.GetTenantIdByTargetId(trans, targetId, targetType);
                }

                //List Acquisition
                foreach (CustomProfile profile in
                    dao.EnumerateNamedHostProfile())
                {
                    // Only to add to the list the specification tenant-shared, list of eligibility criteria associated not specified and tenant.
                    if (profile.OsCustomSetting.ResourcePoolType != ResourcePoolType.Tenant
                        || targetId == Guid.Empty
                        || (tenantId != null && tenantId == profile.OsCustomSetting.TenantId))
                    {
                        // Non-tenant profiles are always included; tenant profiles are included
                        // only with no target or with a matching tenant id.
                        retList.Add(profile);
                    }
                }
            }
            return retList;
        }
    }}
