/*
 * Writes a monitoring profile for one server group or server definition and returns the profile as
 * stored afterwards. ValidateParameter checks the id, the type and the profile. InvokeImpl loads
 * the target and its current profile, then either deletes that profile when the request's
 * TakeOverFlag is set or creates or updates it from the request. It then commits, logs a notice
 * and rereads the profile through GetMonitoringProfile. Extended parameters are copied
 * selectively: the password is written only when an update flag is set, and server definitions
 * keep their own manager name and port.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ConfigurationManagement;
    using Model;
    using MonitoringProfileDao = ConfigurationManagement.Dao.MonitoringProfile;
    using ServerGroupDao = ConfigurationManagement.Dao.ServerGroup;
    using ServerDefinitionDao = ConfigurationManagement.Dao.ServerDefinition;

    internal class SetMonitoringProfile : OperationContract<MonitoringProfile>
    {
        /// <summary>
        /// Extended-parameter keys, which the filters in UpdateMonitoringProfile compare
        /// case-insensitively.
        /// </summary>
        private const string MANAGER_NAME = "SysmonPerfManagerName";
        private const string PORT_NO = "SysmonPerfPortNo";
        private const string ACCOUNT_NAME = "SysmonPerfAccountName";
        private const string ACCOUNT_PASS = "SysmonPerfAccountPassword";
        private Guid targetId = Guid.Empty;
        private ElementType targetType;
        private MonitoringProfile targetProfile;

        protected override UserAccountType Authority
        {
            // Requires Administrators, while the tag cloud and keyword operations in this
            // namespace use Operators.
            get { return UserAccountType.Administrators; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            // Always a one-element list holding targetId.
            get { return new List<Guid> { this.targetId }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return this.targetType; }
        }

        protected override bool UseEvent
        {
            get { return true; }
        }

        public SetMonitoringProfile(ElementType targetType, Guid targetId, MonitoringProfile monitorProfile)
        {
            this.targetId = targetId;
            this.targetType = targetType;
            this.targetProfile = monitorProfile;
        }

        protected override void ValidateParameter()
        {
            // The checks run in order, so an empty id is reported even when the type or profile is
            // also invalid.
            if (this.targetId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetId"));
            }

            // Only ServerGroup and ServerDefinition pass this check.
            if (this.targetType != ElementType.ServerGroup && this.targetType != ElementType.ServerDefinition)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
            }

            if (this.targetProfile == null)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "monitorProfile"));
            }
        }

        protected override MonitoringProfile InvokeImpl()
        {
            // Captured inside the transaction for the log message written after it closes.
            string targetName = string.Empty;
            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                MonitoringProfileDao profileDao = cmdb.GetDao<MonitoringProfileDao>();
                ServerGroupDao serverGroupDao = cmdb.GetDao<ServerGroupDao>();
                ServerDefinitionDao serverDao = cmdb.GetDao<ServerDefinitionDao>();
                MonitoringProfile currentProfile = null;

                if (this.targetType == ElementType.ServerGroup)
                {
                    ServerGroup serverGroup = serverGroupDao.Read(this.targetId);
                    // A missing target throws before anything is changed, and the transaction is
                    // left without Commit.
                    if (serverGroup == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Group"));
                    }

                    // A group's profile is read by the group object, while a server's profile is
                    // read by its Identifier.
                    currentProfile = profileDao.Read(serverGroup);
                    targetName = serverGroup.Name;
                }
                else
                {
                    ServerDefinition server = serverDao.Read(this.targetId);
                    if (server == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Host"));
                    }

                    currentProfile = profileDao.ReadByTargetId(server.Identifier);
                    targetName = server.HostName;
                }

                // A set TakeOverFlag on the request deletes the target's current profile instead
                // of writing the request's values into it.
                if (this.targetProfile.TakeOverFlag)
                {
                    this.DeleteMonitoringProfile(cmdb, currentProfile);
                }
                else
                {
                    this.UpdateMonitoringProfile(cmdb, currentProfile);
                }

                // The delete or update persists only through this Commit, so an exception before
                // it leaves nothing committed.
                cmdb.Commit();
            }

            // Logged after the transaction block ends, so the notice is written only once Commit
            // has run.
            this.InformationLog(EventHistoryLevel.Notice, ActionLog.GetMessageWithTarget(this.EventData.EventHistory, Resource.TargetPerformanceTab, targetName, Resource.ActionUpdate));

            {
                // Returns a fresh read through a separate contract rather than targetProfile, so
                // the caller sees what was stored, including values the update skipped.
                GetMonitoringProfile getMonitoringProfileContract = new GetMonitoringProfile(this.targetType, this.targetId);
                return getMonitoringProfileContract.Invoke();
            }
        }

        private void DeleteMonitoringProfile(Transaction cmdb, MonitoringProfile currentProfile)
        {
            MonitoringProfileDao profileDao = cmdb.GetDao<MonitoringProfileDao>();
            // There is nothing to delete when no profile exists, when it has never been saved (its
            // Identifier is empty), or when it already carries TakeOverFlag.
            if (currentProfile == null || currentProfile.Identifier == Guid.Empty || currentProfile.TakeOverFlag == true)
            {
                return;
            }

            // A profile whose TargetId is another element is left alone, so only a profile bound
            // to this target is deleted here.
            if (currentProfile.TargetId != this.targetId)
            {
                return;
            }

            profileDao.Delete(currentProfile);
        }

        private void UpdateMonitoringProfile(Transaction cmdb, MonitoringProfile currentProfile)
        {
            MonitoringProfileDao profileDao = cmdb.GetDao<MonitoringProfileDao>();

            // A target with no profile gets a new one, seeded with the request's account name and
            // password, or with empty strings where the request lacks them.
            if (currentProfile == null)
            {
                 currentProfile = new MonitoringProfile();
                 this.SetAccountInfo(ref currentProfile);
            }

            // An empty Identifier marks an unsaved profile, which is bound to this target before
            // Create runs below.
            if (currentProfile.Identifier == Guid.Empty)
            {
                currentProfile.TargetId = this.targetId;
            }

            // Each scalar field is assigned only when it differs from the request.
            if (currentProfile.Name != this.targetProfile.Name)
            {
                currentProfile.Name = this.targetProfile.Name;
            }

            if (currentProfile.ResourcePoolType != this.targetProfile.ResourcePoolType)
            {
                currentProfile.ResourcePoolType = this.targetProfile.ResourcePoolType;
            }

            if (currentProfile.TenantId != this.targetProfile.TenantId)
            {
                currentProfile.TenantId = this.targetProfile.TenantId;
            }

            if (currentProfile.Enabled != this.targetProfile.Enabled)
            {
                currentProfile.Enabled = this.targetProfile.Enabled;
            }

            if (currentProfile.Description != this.targetProfile.Description)
            {
                currentProfile.Description = this.targetProfile.Description;
            }

            if (currentProfile.TakeOverFlag != this.targetProfile.TakeOverFlag)
            {
                currentProfile.TakeOverFlag = this.targetProfile.TakeOverFlag;
            }

            // Note:distribute monitoringSettings because detailed setting will not be compared. 
            currentProfile.MonitoringSettings = this.targetProfile.MonitoringSettings;
            // the target's copies of the profile's settings are rows of their own, as CreateUpdateMonitoringProfile gives its references
            MonitoringProfileUtility.ClearIdentifiers(currentProfile.MonitoringSettings);

            // Example: for a ServerDefinition, SysmonPerfManagerName and SysmonPerfPortNo keep the
            // server's existing values, while for a ServerGroup they are overwritten. The password
            // and the SysmonPerfUpdatePassword flag are never copied in this loop, whatever their
            // casing.
            foreach (string key in this.targetProfile.ExtendedParameters.Keys)
            {
                if (key.ToUpper() == ACCOUNT_PASS.ToUpper() || key.ToUpper() == "SysmonPerfUpdatePassword".ToUpper())
                {
                    continue;
                }

                if (this.targetType == ElementType.ServerDefinition &&
                    (key.ToUpper() == MANAGER_NAME.ToUpper() || key.ToUpper() == PORT_NO.ToUpper()))
                {
                    continue;
                }

                currentProfile.ExtendedParameters[key] = this.targetProfile.ExtendedParameters[key];
            }

            // Both keys are looked up by exact name here. The password is written only when the
            // flag reads true in any casing: "TRUE" stores the encoded password, while "yes" or a
            // missing flag leaves the stored password unchanged.
            if (this.targetProfile.ExtendedParameters.ContainsKey(ACCOUNT_PASS))
            {
                if (this.targetProfile.ExtendedParameters.ContainsKey("SysmonPerfUpdatePassword"))
                {
                    string updateFlag = this.targetProfile.ExtendedParameters["SysmonPerfUpdatePassword"];

                    if (!string.IsNullOrEmpty(updateFlag) && updateFlag.ToLower() == Boolean.TrueString.ToLower())
                    {
                        currentProfile.ExtendedParameters[ACCOUNT_PASS] = Encoding.Encode(this.targetProfile.ExtendedParameters[ACCOUNT_PASS]);
                    }
                }
            }

            // An Identifier that is still empty means the profile was never saved, so it is
            // created, and otherwise the existing profile is updated.
            if (currentProfile.Identifier == Guid.Empty)
            {
                profileDao.Create(currentProfile);
            }
            else
            {
                profileDao.Update(currentProfile);
            }
        }

        /// <summary>
        /// Called only for a newly built profile, before the field and extended-parameter copies
        /// run.
        /// </summary>
        private void SetAccountInfo(ref MonitoringProfile profile)
        {
            this.SetExtendedParameter(profile, ACCOUNT_NAME);
            this.SetExtendedParameter(profile, ACCOUNT_PASS);
        }

        private void SetExtendedParameter(MonitoringProfile profile, string key)
        {
            if (this.targetProfile.ExtendedParameters.ContainsKey(key))
            {
                profile.ExtendedParameters[key] = this.targetProfile.ExtendedParameters[key];
                return;
            }
            // A key missing from the request is stored with an empty value rather than left
            // absent.
            profile.ExtendedParameters[key] = string.Empty;
        }
    }
}
