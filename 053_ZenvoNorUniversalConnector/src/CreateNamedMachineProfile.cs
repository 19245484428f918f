using System;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Create a named machine profile operation.
    /// </summary>
    internal class CreateNamedMachineProfile : OperationContract<Guid>
    {
        /// <summary>
        /// Source machine profile.
        /// </summary>
        MachineProfile sourceMachineProfile;

        /// <summary>
        /// Gets user account type.
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.OpenOperator;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not user action history is saved for notification of event.
        /// </summary>
        protected sealed override bool UseEvent {
            get {
                return true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the CreateNamedMachineProfile class.
        /// </summary>
        /// <param name="machineProfile">Named machine profile.</param>
        public CreateNamedMachineProfile(MachineProfile machineProfile) {
            this.sourceMachineProfile = machineProfile;
        }

        /// <summary>
        /// Validate parameter.
        /// </summary>
        protected override void ValidateParameter() {
            if (this.sourceMachineProfile == null || this.sourceMachineProfile.ComputerSystemProfile == null) {
                throw new ArgumentException(string.Format(
                    this.Culture, Resource.ArgumentExceptionMessage, "MachineProfile"));
            }

            ProfileUtility.CheckProfileName(this.sourceMachineProfile.ProfileName);
        }

        /// <summary>
        /// Operate core.
        /// </summary>
        /// <returns>Identifer.</returns>
        protected override Guid InvokeImpl() {
            var ret = Guid.Empty;
            string name = string.Empty;

            // Serializes with other profile creations so the duplicate-name check and the create
            // act as one step.
            lock (typeof(UniversalConnectorServer)) {
                using (var ts = Cmdb.Default.GetTransaction()) {
                    var dao = ts.GetDao<Dao.MachineProfile>();
                    var daoSrvGrp = ts.GetDao<Dao.ServerGroup>();

                    // Check profile name.
                    var prof = dao.Find(
                            this.sourceMachineProfile.ProfileName
                    );
                    if (prof != null) {
                        throw new ArgumentException(string.Format(
                            this.Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.sourceMachineProfile.ProfileName));
                    }

                    ServerGroup serverGroup = null;
                    var isSpecialTenantProfile = false;

                    // Tenant binding applies only to a tenant's profile (this version's Tenant, which the shell
                    // and the console send); any other pool type is saved as Shared.
                    if (this.sourceMachineProfile.ComputerSystemProfile.ResourcePoolType == ResourcePoolType.Tenant) {
                        isSpecialTenantProfile = true;
                    }

                    // Get tenant.
                    if (isSpecialTenantProfile && !string.IsNullOrEmpty(this.sourceMachineProfile.ComputerSystemProfile.TenantId)) {
                        serverGroup = ProfileUtility.GetTenant(ts, this.sourceMachineProfile.ComputerSystemProfile.TenantId);
                        if (serverGroup == null) {
                            throw new ArgumentException(string.Format(
                                this.Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                        }
                    }

                    // Convert model type.
                    ProfileUtility.SetMachineProfileSource(this.sourceMachineProfile, ProfileSource.MachineProfile);
                    var profile = ProfileUtility.GenerateTargetMachineProfile(
                            this.sourceMachineProfile, ProfileSource.MachineProfile, this.sourceMachineProfile.ProfileName);
                    if (profile == null || profile.ComputerSystemProfile == null) {
                        throw new ArgumentException(string.Format(
                            this.Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, this.sourceMachineProfile.ProfileName));
                    }

                    // Set parameter.
                    profile.ComputerSystemProfile.NamedFlag = true;
                    // a profile for every tenant is this version's Shared one (the shared named profiles 007 lists)
                    profile.ComputerSystemProfile.ResourcePoolType = isSpecialTenantProfile ? ResourcePoolType.Tenant : ResourcePoolType.Shared;

                    // Set custom property type.
                    if (profile.CustomSettingProfile != null) {
                        // Every custom property of a named profile is marked Configured before it
                        // is stored.
                        CustomPropertyUtility.SetCustomPropertyType(profile.CustomSettingProfile.Properties, CustomPropertyType.Configured);
                    }

                    dao.Create(profile);

                    // Bind ServerGroup.
                    if (isSpecialTenantProfile && serverGroup != null) {
                        // The binding and the return value both use the computer system profile's
                        // identifier, and are committed with the create.
                        daoSrvGrp.Attach(serverGroup, profile.ComputerSystemProfile.Identifier);
                    }

                    ret = profile.ComputerSystemProfile.Identifier;

                    ts.Commit();
                    name = profile.ProfileName;
                }
            }

            // Create event history.
            this.InformationLog(EventHistoryLevel.Detail, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetMachineProfile, name, Resource.ActionAdd));
            return ret;
        }
    }
}
