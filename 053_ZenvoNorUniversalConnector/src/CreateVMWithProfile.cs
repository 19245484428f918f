/*
 * Builds the job that places either one existing host or a batch of newly generated hosts into a
 * profile server group under a tenant, using a chosen machine profile. GetActionOrder first
 * generates host definitions when the supplied host has an empty identifier. Then, in one CMDB
 * transaction held under a lock on the UniversalConnectorServer type, it checks the tenant and
 * resolves or creates the profile group. For an existing host it also gives the host a service
 * profile and clears its old machine-profile link. If anything in that transaction throws, the
 * generated hosts are deleted in a second transaction and the exception is rethrown; otherwise one
 * machine-to-group action order is returned per host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.UniversalConnector;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Runs as a job under operator authority, with a role check for the "createvirtualmachine"
    /// privilege against the tenant group, which is the only target resource.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "Instanciated in reflection.")]
    internal class CreateVMWithProfile : JobOperation<string>
    {
        #region Const

        /// <summary>
        /// Keys under which the constructor records the group, the host and the machine profile id
        /// in ParameterList; tag, hostCount and serviceProfile are not recorded there.
        /// </summary>
        private const string groupIdKey = "groupIdKey";

        private const string hostKey = "hostKey";

        private const string machineProfileIdKey = "machineProfileIdKey";

        #endregion


        #region Private

        /// <summary>
        /// The tenant group the hosts go into; GetActionOrder rejects it unless it exists and has
        /// Tenant type.
        /// </summary>
        private System.Guid groupId = System.Guid.Empty;

        /// <summary>
        /// With an empty Identifier this is a template for host generation; otherwise it names an
        /// existing host, and GetActionOrder replaces it with the record read from the CMDB.
        /// </summary>
        private ServerDefinition host;

        /// <summary>
        /// Number of hosts to generate; read only on the generation path.
        /// </summary>
        private int hostCount;

        private string tag = String.Empty;

        /// <summary>
        /// Passed to host generation, and for an existing host without a service profile it is
        /// stored for that host, after its ParentId and, if unset, its ServiceStartDate are changed
        /// on this object.
        /// </summary>
        private Model.ServiceProfile serviceProfile;

        /// <summary>
        /// Compared with the identifiers of the machine profile settings enumerated for the tenant;
        /// a value matching none of them makes GetActionOrder throw.
        /// </summary>
        private Guid machineProfileId = System.Guid.Empty;

        #endregion


        #region JobOperation overrides

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override string PrivilegeKeyword
        {
            get { return "createvirtualmachine"; }
        }

        /// <summary>
        /// A new one-element list on each read, so the permission check covers only the tenant
        /// group.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { this.groupId }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.ServerGroup; }
        }

        #endregion


        #region Constractor

        /// <summary>
        /// Arguments are stored as given; no checks happen until GetActionOrder.
        /// </summary>
        public CreateVMWithProfile(System.Guid groupId, ServerDefinition host, int hostCount, string tag, Model.ServiceProfile serviceProfile, System.Guid machineProfileId)
        {
            this.groupId = groupId;
            this.host = host;
            this.hostCount = hostCount;
            this.tag = tag;
            this.serviceProfile = serviceProfile;
            this.machineProfileId = machineProfileId;

            // Set parameters
            ParameterList[groupIdKey] = groupId;
            ParameterList[hostKey] = host;
            ParameterList[machineProfileIdKey] = machineProfileId;
        }

        #endregion


        #region JobOperation abstract implementation


        protected override ActionOrder[] GetActionOrder()
        {
            Model.ServerGroup profileMasterGroup = null;
            int creationLocationOffset = 0;
            List<ActionOrder> actionOrderList = new List<ActionOrder>();

            // Generate host
            List<Model.ServerDefinition> hostList = new List<Model.ServerDefinition>();
            // An empty identifier selects generation. It works on a separate ServerDefinition
            // filled by Copy from the supplied host, so AutoAssignFlag is set on that copy and not
            // on this.host.
            if (this.host.Identifier == Guid.Empty)
            {
                // Auto Generation of Host 
                Model.ServerDefinition temphost = new Model.ServerDefinition();
                temphost.Copy(this.host);
                temphost.AutoAssignFlag = true;
                // hostList holds the hosts made for hostCount; on the existing-host path it stays
                // empty, so the failure cleanup below deletes nothing.
                hostList = HostUtility.CreateHostInfo(this.groupId, temphost, this.hostCount, null, this.tag, this.serviceProfile, null);
            }

            // Get host, group and template from CMDB
            lock (typeof(UniversalConnectorServer))
            {
                try
                {
                    // All reads and writes below share this transaction, and Commit is reached
                    // only after every check has passed.
                    using (Transaction myscope = Cmdb.Default.GetTransaction())
                    {
                        Dao.ServerGroup groupDao = myscope.GetDao<Dao.ServerGroup>();
                        Dao.ServerDefinition hostDao = myscope.GetDao<Dao.ServerDefinition>();
                        Dao.ServiceProfile serviceProfileDao = myscope.GetDao<Dao.ServiceProfile>();
                        Dao.MachineProfile machineProfileDao = myscope.GetDao<Dao.MachineProfile>();
                        Dao.MachineProfileSetting machineProfileSettingDao = myscope.GetDao<Dao.MachineProfileSetting>();
                        Dao.ComputerSystemProfile computerSystemProfileDao = myscope.GetDao<Dao.ComputerSystemProfile>();

                        // Group is not exist
                        Model.ServerGroup tenant = groupDao.Read(this.groupId);
                        // The group must exist and be of Tenant type; any other group, even an
                        // existing one, is rejected with the same not-found message.
                        if (tenant == null || tenant.Type != ServerGroupType.Tenant)
                             {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                                      Resource.ArgumentExceptionMessageGroupNotFound));
                        }

                        // If the specified group contains PortalView or CloudOrg, UniversalConnector ends processing with an error.
                        foreach (Model.ServerGroup serverGroup in groupDao.Enumerate(tenant))
                        {
                            // A single PortalView or CloudOrganization group among those
                            // enumerated for the tenant rejects the whole request.
                            if (serverGroup.Type == ServerGroupType.PortalView ||
                                serverGroup.Type == ServerGroupType.CloudOrganization)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                                           Resource.ArgumentExceptionMessageNotExecuteGroup));
                            }
                        }

                        // When an existing host is specified, store and verify input host.
                        if (this.host.Identifier != Guid.Empty)
                        {
                            // From here on this.host is the stored record, so the host name used
                            // in the action order comes from the CMDB and not from the caller.
                            this.host = hostDao.Read(this.host.Identifier);
                            if (this.host == null)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                                          Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                            }

                            // An existing host gets the supplied service profile only when it has
                            // none yet; an existing profile is left unchanged. A missing start
                            // date becomes the current UTC time.
                            Model.ServiceProfile serviceProfileResult = serviceProfileDao.Read(this.host);
                            if (serviceProfileResult == null)
                            {
                                this.serviceProfile.ParentId = this.host.Identifier;
                                if (!this.serviceProfile.ServiceStartDate.HasValue)
                                {
                                    this.serviceProfile.ServiceStartDate = System.DateTime.UtcNow;
                                }
                                serviceProfileDao.Create(this.serviceProfile);
                            }

                            // When specified in an existing host (same name) You need to resolve and relationship between the host and Machine profile.
                            // When non-named machine, delete 
                            // When named, disconnect from the ComputerSystemProfile
                            Model.MachineProfile existProfile = machineProfileDao.GetMachineProfileByServerDefinition(this.host);
                            // Before re-placing the host, its old machine-profile link is cleared:
                            // a named computer system profile is only disconnected from the host,
                            // while an unnamed one is deleted with the host's machine profile.
                            if (existProfile != null && existProfile.ComputerSystemProfile != null)
                            {
                                if (existProfile.ComputerSystemProfile.NamedFlag)
                                {
                                    computerSystemProfileDao.Disconnect(this.host, existProfile.ComputerSystemProfile);
                                }
                                else
                                {
                                    machineProfileDao.Delete(this.host);
                                }
                            }
                        }

                        // When a specified machine profile is not active or not exist, This operaton exit, error.
                        MachineProfileSetting profileSetting = null;
                        // Linear search of the tenant's profile settings; the first setting whose
                        // machine profile matches machineProfileId wins.
                        foreach (MachineProfileSetting profile in machineProfileSettingDao.EnumerateProfileInTenantGroup(tenant))
                        {
                            if (profile.MachineProfile.Identifier == this.machineProfileId)
                            {
                                profileSetting = profile;
                                break;
                            }
                        }

                        // Covers both an unknown id and a profile not offered within this tenant.
                        if (profileSetting == null)
                        {
                            // when not exist
                            throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessageSpecifyNotFound, "machineProfile"));;
                        }

                        // When a server group is set in specified Machine profile that is Tenant, use it
                        // Alternatively ComputerSystemProfile, is created new server group or reuse existing one
                        if (profileSetting.ServerGroup != null && profileSetting.ServerGroup.ParentGroupId == tenant.Identifier)
                        {
                            // First choice: the group already set on the profile setting, used
                            // only if it sits directly under this tenant.
                            profileMasterGroup = profileSetting.ServerGroup;
                        }
                        else if (profileSetting.MachineProfile.ComputerSystemProfile.NamedFlag)
                        {
                            // named ComputerSystemProfile
                            foreach (Model.ServerGroup serverGroup in groupDao.Enumerate(tenant))
                            {
                                // Second choice, for named profiles only: reuse a Profile group of
                                // the tenant whose name equals the profile name, skipping groups
                                // with ServiceProfile subtype.
                                if (serverGroup.Type == ServerGroupType.Profile &&
                                    profileSetting.MachineProfile.ProfileName == serverGroup.Name && serverGroup.SubType != ServerGroupSubType.ServiceProfile)
                                {
                                    profileMasterGroup = serverGroup;
                                    break;
                                }
                            }
                            if (profileMasterGroup == null)
                            {
                                // No such group exists yet, so a Profile group named after the
                                // profile is created under the tenant with priority 1 and the
                                // tenant's pool search mode. The computer system profile is then
                                // connected to it and the default model names are updated.
                                profileMasterGroup = new Model.ServerGroup();
                                profileMasterGroup.Name = profileSetting.MachineProfile.ProfileName;
                                profileMasterGroup.ParentGroupId = tenant.Identifier;
                                profileMasterGroup.Type = ServerGroupType.Profile;
                                profileMasterGroup.PoolServerSearchMode = tenant.PoolServerSearchMode;
                                profileMasterGroup.Priority = 1;
                                groupDao.Create(profileMasterGroup);

                                // and add computerSystemProfile 
                                computerSystemProfileDao.Connect(profileMasterGroup, profileSetting.MachineProfile.ComputerSystemProfile);

                                // When a default image (profile) is reset, all of images of profile attach/detache are updated
                                ServerGroupUtility.UpdateDefaultModelName(groupDao, tenant.Identifier, profileMasterGroup.Name);
                            }
                        }

                        // Not found profile by any methods above, error
                        if (profileMasterGroup == null)
                        {
                            // Reached when the setting's group is not under this tenant and the
                            // computer system profile is not named.
                            throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessage, "machineProfile"));
                        }

                        // Commit
                        myscope.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Cleanup runs for any failure inside the lock, including the validation
                    // errors above.
                    Logger.DebugLogging(DLevel.Error, "Cancel CreateVM in Portal View : " + ex.Message);

                    // Delete the automatically generated hosts
                    if (hostList != null && hostList.Count > 0)
                    {
                        // The generated hosts are removed in their own transaction, committed
                        // separately from the failed one.
                        using (Transaction deleteScope = Cmdb.Default.GetTransaction())
                        {
                            Dao.ServerDefinition deleteHostDao = deleteScope.GetDao<Dao.ServerDefinition>();
                            foreach (Model.ServerDefinition generatedHost in hostList)
                            {
                                deleteHostDao.Delete(generatedHost);
                            }
                            deleteScope.Commit();
                        }
                    }
                    // Rethrows the original exception after cleanup, so the caller still sees the
                    // validation error.
                    throw;
                }
            }

            // make machine action based on input information
            // make actionorder      
            Model.Machine machine;            
            // Existing host: exactly one action order, at location offset 0.
            if (this.host.Identifier != Guid.Empty)
            {
               
                // exist host
                machine = new Model.Machine();
                machine.Name = this.host.HostName;
                ActionOrder actionOrder6 = ActionOrder.CreateMachineToGroupOrder(Guid.Empty, creationLocationOffset, profileMasterGroup, machine, this.host, null, null, false, false, null);
                // The host name is appended to the order's description, for example " (web01)".
                actionOrder6.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", this.host.HostName);
                actionOrderList.Add(actionOrder6);
                return actionOrderList.ToArray();
            }
            else
            {
                // Auto-generation output request
                foreach (Model.ServerDefinition hostData in hostList)
                {
                    machine = new Model.Machine();
                    machine.Name = hostData.HostName;
                    ActionOrder actionOrder9 = ActionOrder.CreateMachineToGroupOrder(Guid.Empty, creationLocationOffset, profileMasterGroup, machine, hostData, null, null, false, false, null);
                    actionOrder9.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", hostData.HostName);
                    actionOrderList.Add(actionOrder9);

                    // Each generated host gets the next location offset, so three hosts get
                    // offsets 0, 1 and 2.
                    creationLocationOffset += 1;
                }

                return actionOrderList.ToArray();
            }
        }

        #endregion


        #region JobOperation virtual implementation

        /// <summary>
        /// In synchronous mode an exception stored on the first action frame is thrown here instead
        /// of returning; otherwise, or when there are no frames, the job id is returned.
        /// </summary>
        protected override string GetResult(Job job)
        {
            if ((IsSync) && job.GetActionFrame().Length > 0)
            {
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }

            return job.JobId;
        }

        #endregion

    }
}
