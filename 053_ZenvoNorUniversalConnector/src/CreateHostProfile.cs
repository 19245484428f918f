using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Create a host profile operation.
    /// </summary>
    internal class CreateHostProfile : OperationContract<Guid>
    {
        /// <summary>
        /// Source host profile.
        /// </summary>
        private CustomProfile sourceHostProfile;

        /// <summary>
        /// To update or not update of  password.
        /// </summary>
        private Dictionary<string, bool> updatePasswordFlags;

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
        /// Initializes a new instance of the CreateHostProfile class.
        /// </summary>
        /// <param name="hostProfile">Host profile.</param>
        /// <param name="updatePasswords">To update or not update of either user password or administrator password.</param>
        public CreateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords) {
            // The profile is copied so later caller changes do not affect validation or the stored
            // profile. A null stays null and is rejected in ValidateParameter.
            CustomProfile param = null;

            if (hostProfile != null) {
                param = new CustomProfile();
                param.Copy(hostProfile, false);
            }

            this.sourceHostProfile = param;
            this.updatePasswordFlags = updatePasswords;
        }

        /// <summary>
        /// Validate parameter.
        /// </summary>
        protected override void ValidateParameter() {
            if (this.sourceHostProfile == null || this.sourceHostProfile.OsCustomSetting == null) {
                throw new ArgumentException(string.Format(
                    this.Culture, Resource.ArgumentExceptionMessage, "HostProfile"));
            }

            ProfileUtility.CheckProfileName(this.sourceHostProfile.ProfileName);
        }

        /// <summary>
        /// Operate core.
        /// </summary>
        /// <returns>Identifer.</returns>
        protected override Guid InvokeImpl() {
            var ret = Guid.Empty;
            string name = string.Empty;

            // The lock on a shared type serializes profile creation in this process, so the name
            // check and the create cannot interleave with another request for the same name.
            lock (typeof(UniversalConnectorServer)) {
                using (var ts = Cmdb.Default.GetTransaction()) {
                    var dao = ts.GetDao<Dao.CustomProfile>();
                    var daoSrvGrp = ts.GetDao<Dao.ServerGroup>();

                    // Check profile name.
                    var prof = dao.Find(this.sourceHostProfile.ProfileName);
                    if (prof != null) {
                        throw new ArgumentException(string.Format(
                            this.Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.sourceHostProfile.ProfileName));
                    }

                    ServerGroup serverGroup = null;
                    var isSpecialTenantProfile = false;

                    // Only Special profiles can be tenant-bound. Every other pool type is stored
                    // as Unspecified further down.
                    if (this.sourceHostProfile.OsCustomSetting.ResourcePoolType == ResourcePoolType.Special) {
                        isSpecialTenantProfile = true;
                    }

                    // Get tenant.
                    if (isSpecialTenantProfile && !string.IsNullOrEmpty(this.sourceHostProfile.OsCustomSetting.TenantId)) {
                        serverGroup = ProfileUtility.GetTenant(ts, this.sourceHostProfile.OsCustomSetting.TenantId);
                        if (serverGroup == null) {
                            throw new ArgumentException(string.Format(
                                this.Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                        }
                    }

                    // Convert model type.
                    ProfileUtility.SetProfileSource(this.sourceHostProfile, ProfileSource.HostProfile);
                    var profile = ProfileUtility.GenerateTargetCustomProfile(
                        this.sourceHostProfile,
                        ProfileSource.HostProfile,
                        this.sourceHostProfile.ProfileName,
                        updatePasswordFlags,
                        false);
                    if (profile == null || profile.OsCustomSetting == null) {
                        throw new ArgumentException(string.Format(
                            this.Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, this.sourceHostProfile.ProfileName));
                    }

                    // Set parameter.
                    profile.OsCustomSetting.NamedFlag = true;
                    // A tenant's profile is Special; any other keeps the scope its caller gave (this version's Shared,
                    // Dedicated or Tenant, which the console's and the shell's lists read; another version's Unspecified
                    // is none of them).
                    profile.OsCustomSetting.ResourcePoolType = isSpecialTenantProfile ? ResourcePoolType.Special : this.sourceHostProfile.OsCustomSetting.ResourcePoolType;

                    // Generate sysprep path.
                    profile.OsCustomSetting.AnsFilePath = ProfileUtility.GenerateSysprepPath(
                            ts, 
                            profile.OsCustomSetting.AnsFilePath,
                            true, 
                            ElementType.ServerGroup, 
                            Guid.Empty);

                    dao.Create(profile);

                    // Bind ServerGroup.
                    if (isSpecialTenantProfile && serverGroup != null) {
                        // Attach runs before Commit, so the profile and its group binding are
                        // saved together or not at all.
                        daoSrvGrp.Attach(serverGroup, profile.Identifier);
                    }

                    // The id returned is the OS setting's identifier, not the profile's own, while
                    // the binding above uses profile.Identifier.
                    ret = profile.OsCustomSetting.Identifier;

                    ts.Commit();
                    name = profile.ProfileName;
                }
            }

            // Create event history.
            this.InformationLog(EventHistoryLevel.Detail, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetHostProfile, name, Resource.ActionAdd));
            return ret;
        }
    }
}
