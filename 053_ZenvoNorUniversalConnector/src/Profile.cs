/*
 * Implements connector operations as OperationContract subclasses: each constructor captures the
 * arguments, ValidateParameter (where overridden) rejects unusable input, and InvokeImpl does the
 * work inside a Cmdb transaction. The host and machine profile updaters find the stored profile,
 * check a rename against existing names, build a target profile through ProfileUtility, delete
 * stored child records, then update and commit while holding a lock on the
 * UniversalConnectorServer type, and log an event afterwards. The other operations change one OS
 * service setting under a resource reservation, verify placement rules for a group, pair logical
 * machine details with physical ones, and store license keys parsed from text lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
    #region UpdateHostProfile

    /// <summary>
    /// Edits an existing named host profile identified by the Identifier of the supplied profile,
    /// keeping stored passwords unless the caller flags them for change, and returns that
    /// identifier.
    /// </summary>
    internal class UpdateHostProfile : OperationContract<Guid>
    {
        #region InnerTypes

        #endregion

        /// <summary>
        /// Profile built in the constructor; InvokeImpl later overwrites its password fields with
        /// stored values, so the edits land on this instance and not on the argument.
        /// </summary>
        private CustomProfile sourceHostProfile;

        /// <summary>
        /// Keys "AccountPassword" and "DomainPassword" are read; a null dictionary, a missing key
        /// or a false value all mean the stored password is kept.
        /// </summary>
        private Dictionary<string, bool> updatePasswordFlags;

        /// <summary>
        /// Get the authority for operate this operation.
        /// </summary>
        protected override UserAccountType Authority => UserAccountType.User;

        /// <summary>
        /// Judge whether to use the event log.
        /// </summary>
        /// <returns>Returns whether to use the event log or not.</returns>
        protected sealed override bool UseEvent => true;

        #region Constructor

        /// <summary>Construct operation object</summary>
        /// <param name="hostProfile">Host profile to be saved.</param>
        public UpdateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords)
        {
            // A null argument leaves the field null, so ValidateParameter throws before InvokeImpl
            // runs.
            CustomProfile sourceProfile = null;
            if (hostProfile != null)
            {
                sourceProfile = new CustomProfile();
                sourceProfile.Copy(hostProfile, true);
            }
            this.sourceHostProfile = sourceProfile;
            this.updatePasswordFlags = updatePasswords;
        }

        #endregion

        #region ValidateParameter

        /// <summary>
        /// Validates parameters in the implementation of an operation.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Both checks run before any transaction is opened; a profile without OsCustomSetting
            // or with NamedFlag false is refused because only named host profiles are edited here.
            if ((this.sourceHostProfile == null)
                || (this.sourceHostProfile.OsCustomSetting == null))
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "HostProfile"));
            }

            if (!this.sourceHostProfile.OsCustomSetting.NamedFlag)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "HostProfile"));
            }
        }

        #endregion

        #region InvokeImpl
        /// <summary>
        /// Operation implementation.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        protected override Guid InvokeImpl()
        {
            // The identifier is captured before the transaction, so the value returned is the
            // caller's Identifier and not one read from newProfile.
            Guid id = this.sourceHostProfile.Identifier;

            // The lookup, name check, deletions and update form one sequence under this lock, so
            // other code locking the same type object cannot interleave between the duplicate-name
            // check and the commit.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction trn = Cmdb.Default.GetTransaction())
                {
                    Dao.CustomProfile csdao = trn.GetDao<Dao.CustomProfile>();
                    Dao.OsCustomDefinition oscddao = trn.GetDao<Dao.OsCustomDefinition>();
                    Dao.OrganizedDefinition orgdao = trn.GetDao<Dao.OrganizedDefinition>();
                    Dao.NetworkCustomDefinition netwdao = trn.GetDao<Dao.NetworkCustomDefinition>();
                    Dao.FirstLogonCommand flcdao = trn.GetDao<Dao.FirstLogonCommand>();
                    Dao.OsServiceProfile osspdao = trn.GetDao<Dao.OsServiceProfile>();
                    Dao.AccountProfile acpdao = trn.GetDao<Dao.AccountProfile>();

                    // Get the HostProfile.
                    CustomProfile hostProfile = csdao.Find(this.sourceHostProfile.Identifier);
                    if (hostProfile == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, this.sourceHostProfile.ProfileName));
                    }

                    // Name rules and the duplicate check run only on a rename; keeping the same
                    // name skips both, since a Find by that name would return this profile itself.
                    if (hostProfile.ProfileName != this.sourceHostProfile.ProfileName)
                    {
                        // check profile name specification about a valid character and a length. 
                        ProfileUtility.CheckProfileName(this.sourceHostProfile.ProfileName);

                        // Check whether a new HostProfile is registered or not.
                        CustomProfile profile = csdao.Find(this.sourceHostProfile.ProfileName);
                        if (profile != null)
                        {
                            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.sourceHostProfile.ProfileName));
                        }
                    }

                    if (hostProfile.OsCustomSetting != null)
                    {
                        if (this.updatePasswordFlags == null
                            || !this.updatePasswordFlags.ContainsKey("AccountPassword")
                            || !this.updatePasswordFlags["AccountPassword"])
                        {
                            this.sourceHostProfile.OsCustomSetting.DefaultPassword = hostProfile.OsCustomSetting.DefaultPassword;
                        }
                    }

                    // The domain password is restored only when both the input and the stored
                    // profile carry an OsCustomDefinition; if either lacks one, nothing is copied.
                    if ((this.sourceHostProfile.OsCustomDefinition != null)
                        && (hostProfile.OsCustomDefinition != null))
                    {
                        if (this.updatePasswordFlags == null
                            || !this.updatePasswordFlags.ContainsKey("DomainPassword")
                            || !this.updatePasswordFlags["DomainPassword"])
                        {
                            this.sourceHostProfile.OsCustomDefinition.DomainPassword = hostProfile.OsCustomDefinition.DomainPassword;
                        }
                    }

                    // The parts as the console and the shell tag a named profile's (NamedHostProfile, this
                    // version's member where another version had HostRegistration).
                    CustomProfile newProfile = ProfileUtility.GenerateTargetCustomProfile(
                        this.sourceHostProfile, ProfileSource.NamedHostProfile, this.sourceHostProfile.ProfileName, this.updatePasswordFlags, false);
                    // GenerateTargetCustomProfile can yield null or a profile without
                    // OsCustomSetting, and the tenant check below dereferences OsCustomSetting, so
                    // both are rejected here as invalid input.
                    if ((newProfile == null) || (newProfile.OsCustomSetting == null))
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, this.sourceHostProfile.ProfileName));
                    }

                    // BugID:20647 tenant inherit
                    if (newProfile.OsCustomSetting.TenantId != hostProfile.OsCustomSetting.TenantId)
                    {
                        // Called only when the tenant differs, passing the old and new tenant ids
                        // together with the profile identity so ChangeTenatGroup can move the
                        // profile within this same transaction.
                        ProfileUtility.ChangeTenatGroup(trn, ElementType.CustomProfile, hostProfile.OsCustomSetting.TenantId,
                            newProfile.OsCustomSetting.TenantId,
                            newProfile.Identifier,
                            newProfile.OsCustomSetting.ProfileName);
                    }

                    // Delete the element deleted by the editing.
                    if ((newProfile.OsCustomDefinition == null)
                        && (hostProfile.OsCustomDefinition != null))
                    {
                        // The stored definition is deleted only when the edited profile drops it;
                        // when both exist, the new one reaches the store through csdao.Update
                        // below.
                        oscddao.Delete(hostProfile.OsCustomDefinition);
                    }

                    if ((newProfile.OrganizedDefinition == null)
                        && (hostProfile.OrganizedDefinition != null))
                    {
                        orgdao.Delete(hostProfile.OrganizedDefinition);
                    }

                    // Every stored network definition is deleted whatever the edit contains, so
                    // after the commit the profile has only what newProfile supplied to Update;
                    // the same holds for the three collections that follow.
                    if (hostProfile.NetworkCustomDefinitions != null && hostProfile.NetworkCustomDefinitions.Count > 0)
                    {
                        foreach (var networkCustomDefinition in hostProfile.NetworkCustomDefinitions)
                        {
                            netwdao.Delete(networkCustomDefinition);
                        }
                    }

                    if (hostProfile.FirstLogonCommands != null && hostProfile.FirstLogonCommands.Count > 0)
                    {
                        foreach (var firstLogonCommand in hostProfile.FirstLogonCommands)
                        {
                            flcdao.Delete(firstLogonCommand);
                        }
                    }

                    if (hostProfile.OsServiceProfiles != null && hostProfile.OsServiceProfiles.Count > 0)
                    {
                        foreach (var osServiceProfile in hostProfile.OsServiceProfiles)
                        {
                            osspdao.Delete(osServiceProfile);
                        }
                    }

                    if (hostProfile.AccountProfiles != null && hostProfile.AccountProfiles.Count > 0)
                    {
                        foreach (var accountProfile in hostProfile.AccountProfiles)
                        {
                            acpdao.Delete(accountProfile);
                        }
                    }

                    // Update host profile.
                    if ((newProfile != null) && (newProfile.OsCustomSetting != null))
                    {
                        // The answer file path is regenerated from the incoming value through
                        // GenerateSysprepPath before the update, with Guid.Empty as the last
                        // argument.
                        newProfile.OsCustomSetting.AnsFilePath =
                            ProfileUtility.GenerateSysprepPath(trn, newProfile.OsCustomSetting.AnsFilePath, true,
                            ElementType.MachineProfile, Guid.Empty);
                        csdao.Update(newProfile);
                    }
                    // Without this commit, disposing the transaction when the using block ends
                    // leaves the deletions and the update unapplied.
                    trn.Commit();
                }
            }

            // Output the successful preparation for event.
            this.InformationLog(EventHistoryLevel.Fine,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetHostProfile,
                this.sourceHostProfile.ProfileName,
                Resource.ActionEdit));
            return id;
        }
        #endregion
    }
    #endregion

    #region UpdateNamedMachineProfile

    /// <summary>
    /// Edits an existing named machine profile and returns the caller's Identifier; the resource
    /// pool type always stays as stored.
    /// </summary>
    internal class UpdateNamedMachineProfile : OperationContract<Guid>
    {
        #region InnerTypes

        #endregion

        private MachineProfile sourceMachineProfile;

        protected override UserAccountType Authority => UserAccountType.User;

        /// <summary>
        /// Judge whether to use the event log.
        /// </summary>
        /// <returns>Returns whether to use the event log or not.</returns>
        protected sealed override bool UseEvent => true;

        #region Constructor

        /// <summary>Construct operation object.</summary>
        /// <param name="machineProfile">Machine profile.</param>
        public UpdateNamedMachineProfile(MachineProfile machineProfile)
        {
            this.sourceMachineProfile = machineProfile;
        }
        #endregion

        /// <summary>
        /// Validate the argument.
        /// </summary>
        protected override void ValidateParameter()
        {
            // A null profile, a missing ComputerSystemProfile or a false NamedFlag all raise the
            // same not-found error.
            if ((this.sourceMachineProfile == null)
                || (this.sourceMachineProfile.ComputerSystemProfile == null)
                || (!this.sourceMachineProfile.ComputerSystemProfile.NamedFlag))
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "MachineProfile"));
            }
        }

        /// <summary>
        /// Execute this connector API.
        /// </summary>
        /// <returns>Operation result. Returns the Identifier of the machine profile.</returns>
        protected override Guid InvokeImpl()
        {
            Guid id = this.sourceMachineProfile.Identifier;

            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction trn = Cmdb.Default.GetTransaction())
                {
                    Dao.MachineProfile machdao = trn.GetDao<Dao.MachineProfile>();
                    Dao.ResourceAllocationBase raldao = trn.GetDao<Dao.ResourceAllocationBase>();
                    Dao.StorageProfile stordao = trn.GetDao<Dao.StorageProfile>();
                    Dao.NetworkProfile netwdao = trn.GetDao<Dao.NetworkProfile>();
                    Dao.CustomSettingProfile cspdao = trn.GetDao<Dao.CustomSettingProfile>();

                    // Get the MachineProfile.
                    MachineProfile profile = machdao.Find(this.sourceMachineProfile.Identifier);
                    if (profile == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, this.sourceMachineProfile.ProfileName));
                    }

                    // As with host profiles, name validation and the duplicate lookup apply only
                    // on a rename.
                    if (profile.ProfileName != this.sourceMachineProfile.ProfileName)
                    {
                        // check profile name specification about a valid character and a length. 
                        ProfileUtility.CheckProfileName(this.sourceMachineProfile.ProfileName);

                        // Check whether a new MachineProfile is registered or not.
                        MachineProfile newProfile = machdao.Find(this.sourceMachineProfile.ProfileName);
                        if (newProfile != null)
                        {
                            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.sourceMachineProfile.ProfileName));
                        }
                    }

                    // Set the source information in the profile.
                    ProfileUtility.SetMachineProfileSource(this.sourceMachineProfile, ProfileSource.Registration);

                    // Generate a new profile.
                    MachineProfile newMachineProfile =
                        ProfileUtility.GenerateTargetMachineProfile(this.sourceMachineProfile, ProfileSource.Registration, this.sourceMachineProfile.ProfileName);
                    // GenerateTargetMachineProfile can fail to produce a usable profile;
                    // ComputerSystemProfile is dereferenced just below, so a missing one is
                    // rejected first.
                    if ((newMachineProfile == null) || (newMachineProfile.ComputerSystemProfile == null))
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, this.sourceMachineProfile.ProfileName));
                    }
                    // Set ResourcePoolType in the computer system profile.
                    newMachineProfile.ComputerSystemProfile.ResourcePoolType = profile.ComputerSystemProfile.ResourcePoolType;

                    // Set custom properties type.
                    if (newMachineProfile.CustomSettingProfile != null)
                    {
                        CustomPropertyUtility.SetCustomPropertyType(newMachineProfile.CustomSettingProfile.Properties, CustomPropertyType.CustomSetting);
                    }

                    // BugID:20647 tenant inherit
                    if (newMachineProfile.ComputerSystemProfile.TenantId != profile.ComputerSystemProfile.TenantId)
                    {
                        // The tenant group moves only when the tenant id changed, using the old
                        // and new ids read from the two ComputerSystemProfile objects.
                        ProfileUtility.ChangeTenatGroup(trn, ElementType.MachineProfile, profile.ComputerSystemProfile.TenantId,
                            newMachineProfile.ComputerSystemProfile.TenantId,
                            newMachineProfile.Identifier,
                            newMachineProfile.ProfileName);
                    }

                    // Delete the element deleted by the editing.
                    if ((newMachineProfile.CpuProfile == null)
                        && (profile.CpuProfile != null))
                    {
                        // CPU and memory allocations share the ResourceAllocationBase dao, and
                        // each is deleted only when the edit removed it.
                        raldao.Delete(profile.CpuProfile);
                    }

                    if ((newMachineProfile.MemoryProfile == null)
                        && (profile.MemoryProfile != null))
                    {
                        raldao.Delete(profile.MemoryProfile);
                    }

                    // Stored network profiles are deleted only when the edited profile has none at
                    // all; if the edit keeps any, the stored ones are left for machdao.Update to
                    // handle.
                    if (newMachineProfile.NetworkProfiles.Count == 0
                        && profile.NetworkProfiles.Count > 0)
                    {
                        foreach (NetworkProfile networkProfile in profile.NetworkProfiles)
                        {
                            netwdao.Delete(networkProfile);
                        }
                    }

                    // Storage profiles, unlike network profiles, are all deleted whenever any are
                    // stored, regardless of what the edit contains.
                    if (profile.StorageProfiles.Count > 0)
                    {
                        foreach (StorageProfile storageProfile in profile.StorageProfiles)
                        {
                            stordao.Delete(storageProfile);
                        }
                    }

                    if ((newMachineProfile.CustomSettingProfile == null)
                        && (profile.CustomSettingProfile != null))
                    {
                        cspdao.Delete(profile.CustomSettingProfile);
                    }

                    // Update a machine profile.
                    machdao.Update(newMachineProfile);

                    trn.Commit();
                }
            }

            // Output the successful preparation for event.
            this.InformationLog(EventHistoryLevel.Fine,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetMachineProfile,
                this.sourceMachineProfile.ProfileName,
                Resource.ActionEdit));
            return id;
        }
    }
    #endregion

    #region UpdateOsServiceSetting

    /// <summary>
    /// Sets WaitForStartup of one OS service setting on a machine, requiring Administrators
    /// authority, and returns true.
    /// </summary>
    internal class UpdateOsServiceSetting : OperationContract<bool>
    {
        #region Constructor / Destructor
        public UpdateOsServiceSetting(OsServiceSetting setting)
        {
            OsServiceSetting = setting;
            // The setting and its key fields are also stored in ParameterList under dotted names,
            // next to the readonly field that InvokeImpl reads.
            ParameterList["setting"] = setting;
            ParameterList["setting.Identifier"] = setting.Identifier;
            ParameterList["setting.MachineId"] = setting.MachineId;
            ParameterList["setting.Name"] = setting.Name;
            ParameterList["setting.DisplayName"] = setting.DisplayName;
        }
        #endregion

        #region Authority
        /// <summary>
        /// This operation requires Administrator authority.
        /// </summary>
        protected override UserAccountType Authority => UserAccountType.Administrators;
        #endregion

        #region Fields
        readonly OsServiceSetting OsServiceSetting;
        #endregion

        #region OperationContract member

        protected override bool InvokeImpl()
        {
            using (Transaction trn = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = trn.GetDao<Dao.Machine>();
                // The machine is read first so that an unknown MachineId and an unknown setting
                // Identifier produce errors naming different parameters.
                Machine machine = machineDao.Read(OsServiceSetting.MachineId);
                if (machine == null)
                {
                    throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "setting.MachineId"));
                }
                Dao.OsServiceSetting settingDao = trn.GetDao<Dao.OsServiceSetting>();
                OsServiceSetting setting = settingDao.Read(OsServiceSetting.Identifier);
                if (setting == null)
                {
                    throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "setting.Identifier"));
                }
                // The setting is reserved before it is reloaded, so the value compared below is
                // the one current while the reservation is held.
                Model.Reservation[] reservations = LockResource(new Guid[] { setting.Identifier });
                try
                {
                    settingDao.Reload(setting);
                    // The write and the commit happen only when the value differs; otherwise the
                    // transaction is disposed uncommitted and the method still logs the event and
                    // returns true.
                    if (setting.WaitForStartup != OsServiceSetting.WaitForStartup)
                    {
                        setting.WaitForStartup = OsServiceSetting.WaitForStartup;
                        settingDao.Update(setting);
                        trn.Commit();
                    }
                }
                finally
                {
                    // The reservation is released in finally so that a failing update or commit
                    // does not leave the setting locked.
                    UnlockResource(reservations);
                }

                // Notes event information.
                InformationLog(EventHistoryLevel.Fine, ActionLog.GetMessageWithTwoTargets(EventData.EventHistory,
                    Resource.TargetMachine, machine.Name,
                    Resource.ActionUpdate,
                    Resource.TargetOsService, OsServiceSetting.DisplayName));
            }
            return true;
        }
        #endregion
    }
    #endregion

    #region VerifyPlacementRestriction

    /// <summary>
    /// Runs the placement restriction check for one group and returns the result of
    /// RestrictionUtil.Instance.VerifyRule for it.
    /// </summary>
    internal class VerifyPlacementRestriction : OperationContract<Dictionary<PlacementRestriction, RestrictionErrorType>>
    {

        private const string groupIdParamKey = "groupId";

        #region Constructor / Destructor
        public VerifyPlacementRestriction(Guid groupId)
        {
            ParameterList[groupIdParamKey] = groupId;
        }
        #endregion

        #region Authority
        /// <summary>
        /// This operation requires User authority.
        /// </summary>
        protected override UserAccountType Authority => UserAccountType.User;
        #endregion

        #region OperationContract member

        protected override Dictionary<PlacementRestriction, RestrictionErrorType> InvokeImpl()
        {
            // The group id comes back from ParameterList with an unboxing cast, which holds
            // because the constructor stored a Guid under this same key.
            var id = (Guid)ParameterList[groupIdParamKey];
            Dictionary<PlacementRestriction, RestrictionErrorType> ret;
            var rutil = RestrictionUtil.Instance;
            ret = rutil.VerifyRule(id);
            return ret;
        }
        #endregion
    }
    #endregion

    #region EnumerateLogicalMachineDetail
    /// <summary>
    /// Maps the detail of every logical machine to the detail of its physical machine, with null as
    /// the value when no physical machine or physical detail is found.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "ARC-3100Check")]
    internal class EnumerateLogicalMachineDetail : OperationContract<Dictionary<MachineDetail, MachineDetail>>
    {
        #region Constructor / Destructor
        public EnumerateLogicalMachineDetail()
        {
        }
        #endregion

        #region Authority
        /// <summary>
        /// This operation requires Reference authority.
        /// </summary>
        protected override UserAccountType Authority => UserAccountType.Reference;
        #endregion

        #region OperationContract member

        protected override Dictionary<MachineDetail, MachineDetail> InvokeImpl()
        {
            var machineDetailMap = new Dictionary<MachineDetail, MachineDetail>();

            using (var trn = Cmdb.Default.GetTransaction())
            {
                var machineDao = trn.GetDao<Dao.Machine>();
                var machineDetailDao = trn.GetDao<Dao.MachineDetail>();
                // Details are enumerated for the logical machines returned by
                // machineDao.Enumerate; each detail becomes one key, and Add throws if the same
                // key appears twice.
                foreach (var detail in machineDetailDao.Enumerate(machineDao.Enumerate(MachineSubType.Logical, true)))
                {
                    var machine = machineDao.ReadPhysical(detail.Machine);
                    if (machine == null)
                    {
                        machineDetailMap.Add(detail, null);
                        continue;
                    }

                    // When several details come back for the physical machine, only the first is
                    // used as the value.
                    var ret = new List<MachineDetail>(machineDetailDao.Enumerate(new Machine[] { machine }));
                    if (ret.Count == 0)
                    {
                        machineDetailMap.Add(detail, null);
                    }
                    else
                    {
                        machineDetailMap.Add(detail, ret[0]);
                    }
                }
            }

            return machineDetailMap;
        }
        #endregion
    }
    #endregion

    #region GetLogicalMachineDetail
    /// <summary>
    /// Returns a single-entry map from one logical machine's detail to its physical machine's
    /// detail, or to null when the physical side is missing.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "ARC-3030Check")]
    internal class GetLogicalMachineDetail : OperationContract<Dictionary<MachineDetail, MachineDetail>>
    {
        private const string machineIdentifierParamKey = "machineIdentifier";

        #region Constructor / Destructor
        public GetLogicalMachineDetail(Guid machineIdentifier)
        {
            ParameterList[machineIdentifierParamKey] = machineIdentifier;
        }
        #endregion

        #region Authority
        /// <summary>
        /// This operation requires Reference authority.
        /// </summary>
        protected override UserAccountType Authority => UserAccountType.Reference;
        #endregion

        #region OperationContract member

        protected override Dictionary<MachineDetail, MachineDetail> InvokeImpl()
        {
            var machineIdentifier = (Guid)ParameterList[machineIdentifierParamKey];
            var machineDetailMap = new Dictionary<MachineDetail, MachineDetail>();

            using (var trn = Cmdb.Default.GetTransaction())
            {
                var machineDao = trn.GetDao<Dao.Machine>();
                var machineDetailDao = trn.GetDao<Dao.MachineDetail>();
                var logicalMachine = machineDao.Read(machineIdentifier);
                if (logicalMachine == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                // MachineSubType is tested as a flag, so a machine whose subtype combines Logical
                // with other bits still passes; one without the Logical bit is refused.
                if ((logicalMachine.MachineSubType & MachineSubType.Logical) != MachineSubType.Logical)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotLogical));
                }

                var ret = new List<MachineDetail>(machineDetailDao.Enumerate(new Machine[] { logicalMachine }));
                // A logical machine without any detail is reported as not found, since no key
                // exists to build the map.
                if (ret.Count == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                var physicalMachine = machineDao.ReadPhysical(logicalMachine);
                // A logical machine with no physical machine is not an error: the result holds its
                // detail mapped to null.
                if (physicalMachine == null)
                {
                    machineDetailMap.Add(ret[0], null);
                    return machineDetailMap;
                }

                var physicalRet = new List<MachineDetail>(machineDetailDao.Enumerate(new Machine[] { physicalMachine }));
                if (physicalRet.Count == 0)
                {
                    machineDetailMap.Add(ret[0], null);
                }
                else
                {
                    machineDetailMap.Add(ret[0], physicalRet[0]);
                }
            }

            return machineDetailMap;
        }
        #endregion
    }
    #endregion

    #region AddLicenseKeys

    /// <summary>
    /// Stores license keys taken from text lines, ignoring blank lines and anything after a "#",
    /// and returns null.
    /// </summary>
    internal class AddLicenseKeys:OperationContract<object>
    {
        private const string KEY_LICENSE = "licenseKeys";
        private const string COMMENT_MARK = "#";

        #region Authority

        protected override UserAccountType Authority => UserAccountType.User;
        #endregion

        protected sealed override bool UseEvent => true;

        #region OperationContract member

        public AddLicenseKeys(List<string> licenseKeys)
        {
            ParameterList[KEY_LICENSE] = licenseKeys;
        }

        protected override object  InvokeImpl()
        {
            // Parsing happens before the transaction opens, so input with no usable key throws
            // without touching the store.
            List<string> licenseKeys = GetLicenseKeys();
            if (licenseKeys.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotFoundKey));
            }

            using (var trn = Cmdb.Default.GetTransaction())
            {
                var dao = trn.GetDao<Dao.License>();
                // All parsed keys go to the License dao in one Add call and are committed
                // together.
                dao.Add(licenseKeys.ToArray());

                trn.Commit();
            }

            // The event message uses the target information from the event history, or an empty
            // string when there is none.
            InformationLog(EventHistoryLevel.Normal, 
                string.Format(CultureInfo.CurrentCulture, Resource.AddLicense, 
                (EventData.EventHistory != null) ? EventData.EventHistory.TargetInformation : ""));

            return null;
        }

        private List<string> GetLicenseKeys()
        {
            var keyList = new List<string>();
            // Example: "  ABC-123 # spare " trims to "ABC-123 # spare", is cut before "#" to
            // "ABC-123 ", then TrimEnd gives "ABC-123"; a line "# note" becomes empty and is
            // skipped.
            foreach (string licenseKey in ((List<string>)ParameterList[KEY_LICENSE]))
            {
                string key = licenseKey.Trim();
                if (key.Contains(COMMENT_MARK))
                {
                    // Only text before the first "#" is kept; TrimEnd removes the space left
                    // between the key and the mark.
                    key = key.Substring(0, key.IndexOf(COMMENT_MARK)).TrimEnd();
                }

                if (!string.IsNullOrWhiteSpace(key))
                {
                    keyList.Add(key);
                }
            }
            return keyList;
        }
        #endregion
    }
    #endregion
}
