/*
 * Reads, writes and merges machine profiles: a computer-system record plus memory, processor,
 * custom-setting, network and storage parts. All DAOs come from the one transaction session passed
 * to the constructor, so every read and write here runs in that session. The merge paths start
 * from an empty MachineProfile and pass it through the private GetProfile overloads for a server
 * definition, server groups and preset scenarios in a fixed order. Each overload fills a slot only
 * while it is still empty, so the earliest source wins, except that a later source can supply a
 * missing cost or a zero disk size. Physical machines are read separately from their parts and
 * disk inventory, where volumes are sorted and one storage entry is built per chosen volume.
 * Public methods wrap a SqlException in a DataAccessException carrying the SQL error number and
 * message, and other exceptions pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Provides the data access to machine profile information.
    /// </summary>
    [HasAdapter(false)]
    public class MachineProfile
    {
        #region Fields

        /// <summary>
        /// Transaction session context.
        /// </summary>
        private Transaction m_Session;

        /// <summary>
        /// Extended Parameter executes operation flag.
        /// </summary>
        protected bool m_ExtendedParameterFlag;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the session context.
        /// </summary>
        private Transaction Session
        {
            get
            {
                return m_Session;
            }
        }

        /// <summary>
        /// Gets or sets the Extended Parameter executes operation flag.
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get
            {
                return m_ExtendedParameterFlag;
            }
            set
            {
                m_ExtendedParameterFlag = value;
            }
        }

        /// <summary>
        /// Gets the Extended Parameter data access.
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // ExtendedParameterDao returns null whenever ExtendedParameterFlag is false, so a
                // caller must set the flag or check for null before use; with the flag set it
                // returns a DAO from the same session as every other DAO here.
                if (!ExtendedParameterFlag)
                {
                    return null;
                }

                return Session.GetDao<ExtendedParameter>();
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the MachineProfile with a specified session context.
        /// </summary>
        /// <param name="session"> specified session context.</param>
        internal MachineProfile(Transaction session)
        {
            // The session is kept for the lifetime of this object and is the only source of DAOs,
            // so every operation joins whatever transaction the session holds; the constructor is
            // internal, so instances are created by code in this assembly.
            m_Session = session;
        }
        #endregion

        #region Methods

        #region Create,Read,Update,Delete

        /// <summary>
        /// Deletes a machine profile.
        /// </summary>
        /// <param name="model">machine profile.</param>
        public void Delete(ZenvoNor.Model.MachineProfile model)
        {
            // Both the machine profile and its ComputerSystemProfile must be non-null, or
            // ThrowNullException raises before any database work starts.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), model.ComputerSystemProfile, "model.ComputerSystemProfile");

            try
            {
                ComputerSystemProfile dao = Session.GetDao<ComputerSystemProfile>();
                // The delete runs only when the machine profile's Identifier is not Guid.Empty;
                // otherwise the method returns quietly. Only the ComputerSystemProfile is handed
                // to the DAO, and this method deletes no part directly.
                if (model.Identifier != Guid.Empty)
                {
                    dao.Delete(model.ComputerSystemProfile);
                }
            }
            catch (SqlException e)
            {
                // Only SqlException is translated; the error number and message go into the
                // DataAccessException arguments and the original is kept as the inner exception,
                // so callers see one exception type for database failures.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Creates new machine profile.
        /// </summary>
        /// <param name="model">machine profile.</param>
        public void Create(ZenvoNor.Model.MachineProfile model)
        {
            // A null model or a null ComputerSystemProfile throws before anything is written; the
            // part profiles may each be null and are then skipped.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), model.ComputerSystemProfile, "model.ComputerSystemProfile");

            try
            {
                // The computer-system record is written first, and every part below takes its
                // ParentId from that profile's Identifier as it stands after this call, so this
                // order must be kept.
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                csDao.Create(model.ComputerSystemProfile);

                ResourceAllocationBase raDao = Session.GetDao<ResourceAllocationBase>();
                // Memory and processor parts both go through the ResourceAllocationBase DAO; their
                // ResourceType is forced to Memory or Processor here, whatever the caller set.
                if (model.MemoryProfile != null)
                {
                    model.MemoryProfile.ParentId = model.ComputerSystemProfile.Identifier;
                    model.MemoryProfile.ResourceType = ResourceType.Memory;
                    raDao.Create(model.MemoryProfile);
                }
                if (model.CpuProfile != null)
                {
                    model.CpuProfile.ParentId = model.ComputerSystemProfile.Identifier;
                    model.CpuProfile.ResourceType = ResourceType.Processor;
                    raDao.Create(model.CpuProfile);
                }
                // The custom-setting part gets ParentId and ResourceType like the others, but is
                // written through the CustomSettingProfile DAO rather than the resource-allocation
                // DAO.
                if (model.CustomSettingProfile != null)
                {
                    model.CustomSettingProfile.ParentId = model.ComputerSystemProfile.Identifier;
                    model.CustomSettingProfile.ResourceType = ResourceType.CustomSetting;
                    CustomSettingProfile customDao = Session.GetDao<CustomSettingProfile>();
                    customDao.Create(model.CustomSettingProfile); 
                }

                NetworkProfile networkDao = Session.GetDao<NetworkProfile>();
                if (model.NetworkProfiles != null)
                {
                    // Each adapter is tied to the computer-system profile. ResourceType is forced
                    // to Network only when the Lan bit is present, so an adapter without that bit
                    // keeps the ResourceType the caller gave it.
                    foreach (ZenvoNor.Model.NetworkProfile nicProfile in model.NetworkProfiles)
                    {
                        nicProfile.ParentId = model.ComputerSystemProfile.Identifier;
                        if ((nicProfile.Type & NetworkType.Lan) > 0)
                        {
                            nicProfile.ResourceType = ResourceType.Network;
                        }
                        networkDao.Create(nicProfile);
                    }
                }

                StorageProfile storageDao = Session.GetDao<StorageProfile>();
                if (model.StorageProfiles != null)
                {
                    // Storage entries are always parented to the computer-system profile, but
                    // ResourceType becomes Storage only for Disk or Lun types; other storage types
                    // keep their own value.
                    foreach (ZenvoNor.Model.StorageProfile profile in model.StorageProfiles)
                    {
                        profile.ParentId = model.ComputerSystemProfile.Identifier;
                        if (profile.Type == StorageType.Disk || profile.Type == StorageType.Lun)
                        {
                            profile.ResourceType = ResourceType.Storage;
                        }
                        storageDao.Create(profile);
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Updates machine profile.
        /// </summary>
        /// <param name="model">machine profile.</param>
        public void Update(ZenvoNor.Model.MachineProfile model)
        {
            // Same null preconditions as Create: the model and its ComputerSystemProfile must be
            // non-null.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), model.ComputerSystemProfile, "model.ComputerSystemProfile");

            try
            {

                // All writes sit behind NamedFlag: for a profile whose NamedFlag is false, Update
                // returns without touching the database and without raising an error.
                if (model.ComputerSystemProfile.NamedFlag)
                {
                    ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();

                    // Each record is upserted: a Read returning null means it is new and gets
                    // created, otherwise it is updated. The same pattern repeats for every part
                    // below.
                    if (csDao.Read(model.ComputerSystemProfile.Identifier) == null)
                    {
                        csDao.Create(model.ComputerSystemProfile);
                    }
                    else
                    {
                        csDao.Update(model.ComputerSystemProfile);
                    }

                    ResourceAllocationBase raDao = Session.GetDao<ResourceAllocationBase>();

                    if (model.MemoryProfile != null)
                    {
                        // On the create path the part is parented and typed first; on the update
                        // path ParentId and ResourceType are left as the caller supplied them.
                        if (raDao.Read(model.MemoryProfile.Identifier) == null)
                        {
                            model.MemoryProfile.ParentId = model.ComputerSystemProfile.Identifier;
                            model.MemoryProfile.ResourceType = ResourceType.Memory;
                            raDao.Create(model.MemoryProfile);
                        }
                        else
                        {
                            raDao.Update(model.MemoryProfile);
                        }
                    }
                    if (model.CpuProfile != null)
                    {
                        if (raDao.Read(model.CpuProfile.Identifier) == null)
                        {
                            model.CpuProfile.ParentId = model.ComputerSystemProfile.Identifier;
                            model.CpuProfile.ResourceType = ResourceType.Processor;
                            raDao.Create(model.CpuProfile);
                        }
                        else
                        {
                            raDao.Update(model.CpuProfile);
                        }
                    }

                    if (model.CustomSettingProfile != null)
                    {
                        CustomSettingProfile customDao = Session.GetDao<CustomSettingProfile>();
                        // Existence of the custom-setting part is checked through the
                        // resource-allocation DAO, while the create or update itself goes through
                        // the custom-setting DAO.
                        if (raDao.Read(model.CustomSettingProfile.Identifier) == null)
                        {
                            model.CustomSettingProfile.ParentId = model.ComputerSystemProfile.Identifier;
                            model.CustomSettingProfile.ResourceType = ResourceType.CustomSetting;
                            customDao.Create(model.CustomSettingProfile);
                        }
                        else
                        {
                            customDao.Update(model.CustomSettingProfile);
                        }
                    }

                    NetworkProfile networkDao = Session.GetDao<NetworkProfile>();
                    if (model.NetworkProfiles != null)
                    {
                        foreach (ZenvoNor.Model.NetworkProfile nicProfile in model.NetworkProfiles)
                        {
                            // Each adapter is looked up by its own Identifier; only new adapters
                            // get ParentId and, when the Lan bit is set, the Network resource type
                            // before creation.
                            if (networkDao.Read(nicProfile.Identifier) == null)
                            {
                                nicProfile.ParentId = model.ComputerSystemProfile.Identifier;
                                if ((nicProfile.Type & NetworkType.Lan) > 0)
                                {
                                    nicProfile.ResourceType = ResourceType.Network;
                                }
                                networkDao.Create(nicProfile);
                            }
                            else
                            {
                                networkDao.Update(nicProfile);
                            }
                        }
                    }

                    StorageProfile storageDao = Session.GetDao<StorageProfile>();
                    if (model.StorageProfiles != null)
                    {
                        foreach (ZenvoNor.Model.StorageProfile profile in model.StorageProfiles)
                        {
                            // Storage entries follow the same upsert rule; only new entries are
                            // parented and, for Disk or Lun, typed as Storage.
                            if (storageDao.Read(profile.Identifier) == null)
                            {
                                profile.ParentId = model.ComputerSystemProfile.Identifier;
                                if (profile.Type == StorageType.Disk || profile.Type == StorageType.Lun)
                                {
                                    profile.ResourceType = ResourceType.Storage;
                                }
                                storageDao.Create(profile);
                            }
                            else
                            {
                                storageDao.Update(profile);
                            }
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        #endregion

        #region Get Machine Profile

        /// <summary>
        /// 自身を含まず、親子/上下関係も含まない Profile を取得する。
        /// </summary>
        /// <param name="serverDefinition"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.ServerDefinition serverDefinition, ZenvoNor.Model.ServerGroup group)
        {
            // Sources are merged in precedence order: server definition, then the running or given
            // group, then the owner group, then the first preset scenario of the definition, of
            // the current group and of the owner. Because GetProfile fills only empty slots, a
            // part found earlier is never replaced by a later source.
            Utility.ThrowNullException(Utility.GetMethodName(), serverDefinition, "serverDefinition");

            try
            {
                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                ZenvoNor.Model.ServerGroup currentGroup = group;
                // The result starts empty; GetProfile fills it in place, and whether its
                // ComputerSystemProfile is still null at the end decides between returning it and
                // returning null.
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                //Profile(ServerDefinition)
                GetProfile(serverDefinition, returnMachineProfile, ProfileSource.ServerDefinition, false);
                //Profile(Running : ServerGroup)
                if (currentGroup == null)
                {
                    // With no group given, the group the server definition is running in is used.
                    // Failing that, the first group enumerated under the owner is used, and it
                    // also becomes currentGroup for the scenario lookup and for ModelName.
                    currentGroup = serverGroupDao.GetRunning(serverDefinition);
                    if (currentGroup != null)
                    {
                        GetProfile(currentGroup, returnMachineProfile, ProfileSource.RunningServerGroup, false);
                    }
                    else
                    {
                        ZenvoNor.Model.ServerGroup owner = serverGroupDao.GetOwner(serverDefinition);
                        if (owner != null)
                        {
                            // The loop breaks after its first item, so only the first group
                            // enumerated under the owner contributes; with no items, currentGroup
                            // stays null.
                            foreach (ZenvoNor.Model.ServerGroup ownerFolder in serverGroupDao.Enumerate(owner)) //未保存のとき
                            {
                                GetProfile(ownerFolder, returnMachineProfile, ProfileSource.RunningServerGroup, false);
                                currentGroup = ownerFolder;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A given group contributes its own profile only when it is a server folder, a
                    // network slot folder or of type None. Any other type adds nothing here, yet
                    // it still serves as currentGroup for its scenarios and for ModelName.
                    if (group.Type == ServerGroupType.ServerFolder || group.Type == ServerGroupType.NetworkSlotFolder || group.Type == ServerGroupType.None)
                    {
                        GetProfile(group, returnMachineProfile, ProfileSource.RunningServerGroup, false);
                    }
                }
                //Profile(OWNER : ServerFarm)
                ZenvoNor.Model.ServerGroup fp = serverGroupDao.GetOwner(serverDefinition);
                // The owner group is merged after the running group, so it only fills parts that
                // the definition and the running group left empty.
                if (fp != null)
                {
                    GetProfile(fp, returnMachineProfile, ProfileSource.OwnerServerGroup, false);
                }

                Scenario scenarioDao = Session.GetDao<Scenario>();
                // Only the first scenario carrying the Preset bit is merged for each source; the
                // break stops at it even when later scenarios also carry the bit.
                foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(serverDefinition))
                {
                    // Preset is tested as a bit, so a scenario whose Type combines Preset with
                    // other flags still qualifies.
                    if ((scenario.Type & ScenarioType.Preset) > 0)
                    {
                        GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                        break;
                    }
                }

                if (currentGroup != null)
                {
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(currentGroup))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                            break;
                        }
                    }
                }

                // The owner's preset scenario comes last and so has the lowest precedence of all
                // sources.
                if (fp != null)
                {
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(fp))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                            break;
                        }
                    }
                }

                // ModelName is overwritten with the current group's name whenever a group was
                // found, whatever name the merged computer-system profile had.
                if (currentGroup != null && returnMachineProfile.ComputerSystemProfile != null)
                {
                    returnMachineProfile.ComputerSystemProfile.ModelName = currentGroup.Name;
                }

                // A merged scenario always leaves a ComputerSystemProfile behind, because the
                // scenario overload creates a bare one when none exists. Null is therefore
                // returned only when no source, including any preset scenario, produced one.
                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }

            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 親子/上下関係を含まずに Profile を取得する。
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.ServerGroup group)
        {
            // Merges a group's profile. A Navigator group uses its own settings and its first
            // preset scenario. A folder-type group or one of type None also merges its parent,
            // then its own first preset scenario, then the parent's. A VM model and a general group read their own. Any other type yields null.
            Utility.ThrowNullException(Utility.GetMethodName(), group, "group");

            try
            {
                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                Scenario scenarioDao = Session.GetDao<Scenario>();

                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                if (group.Type == ServerGroupType.Navigator)
                {
                    GetProfile(group, returnMachineProfile, ProfileSource.OwnerServerGroup, false);
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(group))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                            break;
                        }
                    }

                    // The Navigator branch returns before ModelName is assigned, so a Navigator
                    // result keeps the ModelName of whichever profile was merged.
                    if (returnMachineProfile.ComputerSystemProfile == null)
                    {
                        return null;
                    }
                    else
                    {
                        return returnMachineProfile;
                    }

                }
                else if (group.Type == ServerGroupType.ServerFolder || group.Type == ServerGroupType.NetworkSlotFolder || group.Type == ServerGroupType.None)
                {
                    GetProfile(group, returnMachineProfile, ProfileSource.RunningServerGroup, false);

                    // The parent group is merged after the group itself but before either
                    // scenario, so the group's own parts take precedence over the parent's.
                    ZenvoNor.Model.ServerGroup sfgroup = serverGroupDao.GetParent(group);
                    if (sfgroup != null)
                    {
                        GetProfile(sfgroup, returnMachineProfile, ProfileSource.OwnerServerGroup, false);
                    }

                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(group))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                            break;
                        }
                    }

                    if (sfgroup != null)
                    {
                        foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(sfgroup))
                        {
                            if ((scenario.Type & ScenarioType.Preset) > 0)
                            {
                                GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, false);
                                break;
                            }
                        }
                    }
                }
                else if (group.Type == ServerGroupType.Vm || group.Type == ServerGroupType.General)
                {
                    // A VM model's or a general group's own profile, under the source the connector's SetMachineProfile writes it with.
                    GetProfile(group, returnMachineProfile, group.Type == ServerGroupType.Vm ? ProfileSource.Model : ProfileSource.Group, false);
                }

                // Groups of any type outside the branches above contribute nothing, leave
                // ComputerSystemProfile null and so return null here.
                if (returnMachineProfile.ComputerSystemProfile != null)
                {
                    returnMachineProfile.ComputerSystemProfile.ModelName = group.Name;
                }
                else
                {
                    return null;
                }

                return returnMachineProfile;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Reads only the first computer-system profile of the server definition whose NamedFlag is
        /// false, together with all of its network and storage entries, unfiltered by type. Memory,
        /// processor and custom-setting parts are not read. When no such profile exists, the empty
        /// MachineProfile is returned rather than null.
        /// </summary>
        public ZenvoNor.Model.MachineProfile GetLogicalMachineProfile(ZenvoNor.Model.ServerDefinition model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ZenvoNor.Model.MachineProfile machineProfile = new ZenvoNor.Model.MachineProfile();

                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
                StorageProfile storageProfileDao = Session.GetDao<StorageProfile>();

                foreach (ZenvoNor.Model.ComputerSystemProfile csProfile in csDao.Enumerate(model))
                {
                    // Named profiles are skipped; the first non-named one is used, and the break
                    // at the end of the block stops the search there.
                    if (csProfile.NamedFlag == false)
                    {
                        machineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                        // The enumerated instance itself becomes the result's profile, replacing
                        // the object created just above, so the Source, SourceName and CostSource
                        // assignments below change that enumerated instance.
                        machineProfile.ComputerSystemProfile = csProfile;
                        machineProfile.ComputerSystemProfile.Source = ProfileSource.ServerDefinition;
                        machineProfile.ComputerSystemProfile.SourceName = model.HostName;
                        // CostSource is stamped only when the profile already carries a non-zero
                        // cost; a zero-cost profile keeps whatever CostSource it came with.
                        if (machineProfile.ComputerSystemProfile.Cost != 0)
                        {
                            machineProfile.ComputerSystemProfile.CostSource = ProfileSource.ServerDefinition;
                        }

                        // Every adapter and storage entry of the profile is added as is, then
                        // stamped with the ServerDefinition source and the definition's host name.
                        foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile)) 
                        {
                            ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                            tmpNetworkProfile = networkProfile;
                            tmpNetworkProfile.Source = ProfileSource.ServerDefinition;
                            tmpNetworkProfile.SourceName = model.HostName;
                            machineProfile.NetworkProfiles.Add(tmpNetworkProfile); 
                        }

                        foreach (ZenvoNor.Model.StorageProfile storageProfile in storageProfileDao.Enumerate(csProfile))
                        {
                            ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                            tmpStorageProfile = storageProfile;
                            tmpStorageProfile.Source = ProfileSource.ServerDefinition;
                            tmpStorageProfile.SourceName = model.HostName;
                            machineProfile.StorageProfiles.Add(tmpStorageProfile ); 
                        }

                        break;
                    }
                }

                return machineProfile;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Merges the first computer-system profile of a server definition, with its parts, into
        /// machineProfile. Every slot is filled first-come: the computer-system profile, cost,
        /// memory, processor and custom setting only when still empty, and the whole network list
        /// only when it is empty. Storage has its own rules for LUN and disk entries. Added parts
        /// are stamped with sourceType and the definition's host name. With logicalFlag set, iSCSI
        /// adapters are rewritten to the LAN form.
        /// </summary>
        private void GetProfile(ZenvoNor.Model.ServerDefinition model, ZenvoNor.Model.MachineProfile machineProfile, ProfileSource sourceType, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                ResourceAllocationBase raDao = Session.GetDao<ResourceAllocationBase>();
                NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
                StorageProfile storageProfileDao = Session.GetDao<StorageProfile>();

                foreach (ZenvoNor.Model.ComputerSystemProfile csProfile in csDao.Enumerate(model))
                {
                    // sourceType is a by-value parameter, so switching it to NamedMachine affects
                    // only this call, but it does so for every part stamped below, not just the
                    // computer-system profile.
                    if (csProfile.NamedFlag)
                    {
                        //named cannot use ServerDefinition Type , So change named type.
                        sourceType = ProfileSource.NamedMachine;
                    }

                    // The first source to supply a computer-system profile owns it; later sources
                    // leave it in place and add only cost and parts.
                    if (machineProfile.ComputerSystemProfile == null)
                    {
                        machineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                        machineProfile.ComputerSystemProfile = csProfile;
                        machineProfile.ComputerSystemProfile.Source = sourceType;
                        machineProfile.ComputerSystemProfile.SourceName = model.HostName;
                        if (machineProfile.ComputerSystemProfile.Cost != 0)
                        {
                            machineProfile.ComputerSystemProfile.CostSource = sourceType;
                        }
                    }

                    // A later source supplies cost only when the current cost is 0. For example,
                    // if the definition's profile has Cost 0 and a group's has Cost 5, the result
                    // gets Cost 5 with that group's source type as CostSource.
                    if (machineProfile.ComputerSystemProfile.Cost == 0 && csProfile.Cost != 0)
                    {
                        machineProfile.ComputerSystemProfile.Cost = csProfile.Cost;
                        machineProfile.ComputerSystemProfile.CostSource = sourceType;
                    }

                    // Each resource allocation is sorted by ResourceType into the memory,
                    // processor or custom-setting slot, and the first one found for a slot keeps
                    // it. Types outside these three are ignored.
                    foreach (ZenvoNor.Model.ResourceAllocationBase raProfile in raDao.Enumerate(csProfile))
                    {
                        if (raProfile.ResourceType == ResourceType.Memory)
                        {
                            if (machineProfile.MemoryProfile == null)
                            {
                                machineProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.MemoryProfile = raProfile;
                                machineProfile.MemoryProfile.Source = sourceType;
                                machineProfile.MemoryProfile.SourceName = model.HostName;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.Processor)
                        {
                            if (machineProfile.CpuProfile == null)
                            {
                                machineProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.CpuProfile = raProfile;
                                machineProfile.CpuProfile.Source = sourceType;
                                machineProfile.CpuProfile.SourceName = model.HostName;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.CustomSetting && machineProfile.CustomSettingProfile == null)
                        {
                            // The custom setting is built through CustomSettingProfile.Construct
                            // with the session, the raw allocation, the source type and the host
                            // name, rather than being taken over directly like memory and
                            // processor.
                            machineProfile.CustomSettingProfile = CustomSettingProfile.Construct(this.Session, raProfile, sourceType, model.HostName);
                        }
                    }

                    // The network list is filled as a whole from one source. If the definition has
                    // two LAN adapters and the group three, the result holds only the definition's
                    // two, because the list is no longer empty when the group is merged.
                    if (machineProfile.NetworkProfiles.Count == 0)
                    {
                        // Outside logical mode, adapters with the Lan or Iscsi bit are added
                        // unchanged apart from their source stamps; other adapter types are
                        // skipped.
                        if (!logicalFlag)
                        {
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.HostName;
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile); 
                                }
                            }
                        }
                        else
                        {
                            // In logical mode the same adapters are taken, but each iSCSI
                            // adapter's ConnectedDevice is resolved again and its type is turned
                            // into LAN before it is added.
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.HostName;

                                    int dpgCount = 0;
                                    int dpgMngCount = 0;
                                    string connectedDevice = null;

                                    // Only adapters carrying the Iscsi bit are rewritten; LAN-only
                                    // adapters pass through unchanged.
                                    if ((tmpNetworkProfile.Type & NetworkType.Iscsi) > 0)
                                    {
                                        //ポートグループ名の再取得
                                        if (tmpNetworkProfile.ConnectedDevice != null)
                                        {
                                            Network networkDao = Session.GetDao<Network>();
                                            VlanDefinition vlanDao = Session.GetDao<VlanDefinition>();
                                            // dpgCount counts the networks that match the
                                            // ConnectedDevice name. dpgMngCount counts
                                            // management-typed VLAN definitions across all of
                                            // them. connectedDevice keeps the name of the last
                                            // management VLAN seen.
                                            foreach (ZenvoNor.Model.Network network in networkDao.EnumerateByName(tmpNetworkProfile.ConnectedDevice))
                                            {
                                                foreach (ZenvoNor.Model.VlanDefinition vlanConfig in vlanDao.Enumerate(network))
                                                {
                                                    if ((vlanConfig.PortGroupType & NetworkType.Management) > 0)
                                                    {
                                                        // Mgmt ポートグループを選択
                                                        connectedDevice = vlanConfig.Name;
                                                        dpgMngCount++;
                                                    }
                                                }
                                                dpgCount++;
                                            }
                                            // The name is replaced only in the unambiguous case.
                                            // One matching network with exactly one management
                                            // VLAN yields that VLAN's name, while two networks, or
                                            // one network with zero or two management VLANs, do
                                            // not.
                                            if (dpgCount == 1 && dpgMngCount == 1)
                                            {
                                                tmpNetworkProfile.ConnectedDevice = connectedDevice;
                                            }
                                            else if ((tmpNetworkProfile.Type & NetworkType.Lan) == 0)
                                            {
                                                // In the ambiguous case the device is cleared only
                                                // when the adapter lacks the Lan bit; an adapter
                                                // flagged both LAN and iSCSI keeps its original
                                                // ConnectedDevice.
                                                tmpNetworkProfile.ConnectedDevice = null;
                                            }
                                        }
                                        // XOR clears the Iscsi bit because the enclosing branch
                                        // has already confirmed it is set; OR then adds Lan. So
                                        // every adapter added in logical mode carries Lan and not
                                        // Iscsi.
                                        tmpNetworkProfile.Type ^= NetworkType.Iscsi;
                                        tmpNetworkProfile.Type |= NetworkType.Lan;
                                    }
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                                }
                            }

                        }
                    }

                    bool rdmMode = false;

                    #region 同一ServerDefinitionにRdmモードのStorageProfileが存在するときはRdmモード固定
                    // rdmMode is computed once, before this source's entries are read. If an
                    // earlier source already contributed any LUN entry, all LUNs of this source
                    // are skipped; otherwise all of them are added.
                    if (machineProfile.StorageProfiles.Count != 0)
                    {
                        if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Lun))
                        {
                            rdmMode = true;
                        }
                    }
                    #endregion

                    foreach (ZenvoNor.Model.StorageProfile storageProfile in storageProfileDao.Enumerate(csProfile))
                    {
                        // A LUN entry is added as the enumerated instance, stamped with this
                        // source's type and host name.
                        if (!rdmMode && storageProfile.Type == StorageType.Lun)
                        {
                            ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                            tmpStorageProfile = storageProfile;
                            tmpStorageProfile.Source = sourceType;
                            tmpStorageProfile.SourceName = model.HostName;
                            machineProfile.StorageProfiles.Add(tmpStorageProfile);
                        }
                        // Disk entries merge by size instead of being appended once a disk exists.
                        // If this source has two disks and the list had none, the first is added
                        // and the second then fills any zero-size disk. For example, sizes 0 then
                        // 40 leave one disk of size 40.
                        if (storageProfile.Type == StorageType.Disk)
                        {
                            if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Disk))
                            {
                                int i = 0;
                                foreach (ZenvoNor.Model.StorageProfile myStorageProfile in machineProfile.StorageProfiles)
                                {
                                    // Every disk with size 0 is filled, not only the first; the
                                    // index i tracks the position so the list element itself is
                                    // updated.
                                    if (myStorageProfile.Type == StorageType.Disk && myStorageProfile.Size == 0)
                                    {
                                        //システムディスクのサイズが0ならば
                                        machineProfile.StorageProfiles[i].Size = storageProfile.Size;
                                    }
                                    i++;
                                } 
                            }
                            else
                            {
                                ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                                tmpStorageProfile = storageProfile;
                                tmpStorageProfile.Source = sourceType;
                                tmpStorageProfile.SourceName = model.HostName;
                                machineProfile.StorageProfiles.Add(tmpStorageProfile);
                            }
                        }
                    }
                    // Only the first computer-system profile of the source is merged; any further
                    // profiles of the same definition are never read.
                    break;  //named 1つしか取得しない。
                }

            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Same merge rules as the server-definition overload, but stamped with the group's Name
        /// instead of a host name. Outside logical mode, this overload also accepts adapters
        /// carrying the NetworkAdapter or Logical flags.
        /// </summary>
        private void GetProfile(ZenvoNor.Model.ServerGroup model, ZenvoNor.Model.MachineProfile machineProfile, ProfileSource sourceType, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                ResourceAllocationBase raDao = Session.GetDao<ResourceAllocationBase>();
                NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
                StorageProfile storageProfileDao = Session.GetDao<StorageProfile>();

                // The group may have several computer-system profiles, but the break at the end of
                // the loop body means only the first is merged.
                foreach (ZenvoNor.Model.ComputerSystemProfile csProfile in csDao.Enumerate(model))
                {
                    if (csProfile.NamedFlag)
                    {
                        //named cannot use Other Type , So change named type.
                        sourceType = ProfileSource.NamedMachine;
                    }

                    if (machineProfile.ComputerSystemProfile == null)
                    {
                        machineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                        machineProfile.ComputerSystemProfile = csProfile;
                        machineProfile.ComputerSystemProfile.Source = sourceType;
                        machineProfile.ComputerSystemProfile.SourceName = model.Name;
                        if (machineProfile.ComputerSystemProfile.Cost != 0)
                        {
                            machineProfile.ComputerSystemProfile.CostSource = sourceType;
                        }
                    }

                    // As with the definition overload, a group's non-zero cost fills in only when
                    // the profile merged so far has Cost 0.
                    if (machineProfile.ComputerSystemProfile.Cost == 0 && csProfile.Cost != 0)
                    {
                        machineProfile.ComputerSystemProfile.Cost = csProfile.Cost;
                        machineProfile.ComputerSystemProfile.CostSource = sourceType;
                    }

                    foreach (ZenvoNor.Model.ResourceAllocationBase raProfile in raDao.Enumerate(csProfile))
                    {
                        if (raProfile.ResourceType == ResourceType.Memory)
                        {
                            if (machineProfile.MemoryProfile == null)
                            {
                                machineProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.MemoryProfile = raProfile;
                                machineProfile.MemoryProfile.Source = sourceType;
                                machineProfile.MemoryProfile.SourceName = model.Name;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.Processor)
                        {
                            if (machineProfile.CpuProfile == null)
                            {
                                machineProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.CpuProfile = raProfile;
                                machineProfile.CpuProfile.Source = sourceType;
                                machineProfile.CpuProfile.SourceName = model.Name;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.CustomSetting && machineProfile.CustomSettingProfile == null)
                        {
                            machineProfile.CustomSettingProfile = CustomSettingProfile.Construct(this.Session, raProfile, sourceType, model.Name);
                        }
                    }

                    if (machineProfile.NetworkProfiles.Count == 0)
                    {
                        if (!logicalFlag)
                        {
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                // LAN and iSCSI adapters (another version's flags), and the adapters and networks that
                                // this version's console sets on a group or model (NetworkAdapter, Logical).
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0
                                    || (networkProfile.Type & (NetworkType.NetworkAdapter | NetworkType.Logical)) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.Name;
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                                }
                            }
                        }
                        else
                        {
                            // The logical branch keeps the narrower Lan or Iscsi filter, so
                            // NetworkAdapter or Logical adapters are not included in logical mode.
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.Name;

                                    int dpgCount = 0;
                                    int dpgMngCount = 0;
                                    string connectedDevice = null;

                                    if ((tmpNetworkProfile.Type & NetworkType.Iscsi) > 0)
                                    {
                                        //ポートグループ名の再取得
                                        if (tmpNetworkProfile.ConnectedDevice != null)
                                        {
                                            Network networkDao = Session.GetDao<Network>();
                                            VlanDefinition vlanDao = Session.GetDao<VlanDefinition>();
                                            foreach (ZenvoNor.Model.Network network in networkDao.EnumerateByName(tmpNetworkProfile.ConnectedDevice))
                                            {
                                                foreach (ZenvoNor.Model.VlanDefinition vlanConfig in vlanDao.Enumerate(network))
                                                {
                                                    if ((vlanConfig.PortGroupType & NetworkType.Management) > 0)
                                                    {
                                                        // Mgmt ポートグループを選択
                                                        connectedDevice = vlanConfig.Name;
                                                        dpgMngCount++;
                                                    }
                                                }
                                                dpgCount++;
                                            }
                                            // Same rule as for a server definition: the name is
                                            // replaced only when exactly one network and exactly
                                            // one management VLAN match.
                                            if (dpgCount == 1 && dpgMngCount == 1)
                                            {
                                                tmpNetworkProfile.ConnectedDevice = connectedDevice;
                                            }
                                            else if ((tmpNetworkProfile.Type & NetworkType.Lan) == 0)
                                            {
                                                tmpNetworkProfile.ConnectedDevice = null;
                                            }
                                        }
                                        tmpNetworkProfile.Type ^= NetworkType.Iscsi;
                                        tmpNetworkProfile.Type |= NetworkType.Lan;
                                    }
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                                }
                            }
                        }
                    }

                    bool rdmMode = false;

                    #region 同一ServerGroupにRdmモードのStorageProfileが存在するときはRdmモード固定
                    // Any LUN already contributed by the definition or an earlier group puts this
                    // group into rdmMode, and its own LUNs are skipped.
                    if (machineProfile.StorageProfiles.Count != 0)
                    {
                        if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Lun))
                        {
                            rdmMode = true;
                        }
                    }
                    #endregion

                    foreach (ZenvoNor.Model.StorageProfile storageProfile in storageProfileDao.Enumerate(csProfile))
                    {
                        if (!rdmMode && storageProfile.Type == StorageType.Lun)
                        {
                            ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                            tmpStorageProfile = storageProfile;
                            tmpStorageProfile.Source = sourceType;
                            tmpStorageProfile.SourceName = model.Name;
                            machineProfile.StorageProfiles.Add(tmpStorageProfile);
                        }
                        if (storageProfile.Type == StorageType.Disk)
                        {
                            // The first disk from this group is appended only if no disk exists
                            // yet; otherwise its size fills every disk whose size is 0.
                            if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Disk))
                            {
                                int i = 0;
                                foreach (ZenvoNor.Model.StorageProfile myStorageProfile in machineProfile.StorageProfiles)
                                {
                                    if (myStorageProfile.Type == StorageType.Disk && myStorageProfile.Size == 0)
                                    {
                                        //システムディスクのサイズが0ならば
                                        machineProfile.StorageProfiles[i].Size = storageProfile.Size;
                                    }
                                    i++;
                                }
                            }
                            else
                            {
                                ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                                tmpStorageProfile = storageProfile;
                                tmpStorageProfile.Source = sourceType;
                                tmpStorageProfile.SourceName = model.Name;
                                machineProfile.StorageProfiles.Add(tmpStorageProfile);
                            }
                        }
                    }
                    break;  //named 1つしか取得しない。
                }

            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Merges a scenario's first computer-system profile and its parts with the same first-come
        /// rules as the other overloads, stamped with the scenario's Name. Two things differ: the
        /// cost comes from the scenario itself, and a bare computer-system profile is created when
        /// the scenario has none. LUN and disk entries taken from a scenario have their Name
        /// cleared.
        /// </summary>
        private void GetProfile(ZenvoNor.Model.Scenario model, ZenvoNor.Model.MachineProfile machineProfile, ProfileSource sourceType, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                ResourceAllocationBase raDao = Session.GetDao<ResourceAllocationBase>();
                NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
                StorageProfile storageProfileDao = Session.GetDao<StorageProfile>();

                foreach (ZenvoNor.Model.ComputerSystemProfile csProfile in csDao.Enumerate(model))
                {
                    if (csProfile.NamedFlag)
                    {
                        //named cannot use Other Type , So change named type.
                        sourceType = ProfileSource.NamedMachine;
                    }

                    if (machineProfile.ComputerSystemProfile == null)
                    {
                        machineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                        machineProfile.ComputerSystemProfile = csProfile;
                        machineProfile.ComputerSystemProfile.Source = sourceType;
                        machineProfile.ComputerSystemProfile.SourceName = model.Name;
                        if (machineProfile.ComputerSystemProfile.Cost != 0)
                        {
                            machineProfile.ComputerSystemProfile.CostSource = sourceType;
                        }
                    }

                    // The cost is taken from the scenario model, not from the enumerated profile,
                    // and is applied whenever the current cost is 0. CostSource is set even when
                    // the scenario's Cost is also 0, for example Cost 0 and Cost 0 still stamps
                    // the scenario's source.
                    if (machineProfile.ComputerSystemProfile.Cost == 0)
                    {
                        machineProfile.ComputerSystemProfile.Cost = model.Cost;
                        machineProfile.ComputerSystemProfile.CostSource = sourceType;
                    }

                    foreach (ZenvoNor.Model.ResourceAllocationBase raProfile in raDao.Enumerate(csProfile))
                    {
                        if (raProfile.ResourceType == ResourceType.Memory)
                        {
                            if (machineProfile.MemoryProfile == null)
                            {
                                machineProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.MemoryProfile = raProfile;
                                machineProfile.MemoryProfile.Source = sourceType;
                                machineProfile.MemoryProfile.SourceName = model.Name;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.Processor)
                        {
                            if (machineProfile.CpuProfile == null)
                            {
                                machineProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                machineProfile.CpuProfile = raProfile;
                                machineProfile.CpuProfile.Source = sourceType;
                                machineProfile.CpuProfile.SourceName = model.Name;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.CustomSetting && machineProfile.CustomSettingProfile == null)
                        {
                            machineProfile.CustomSettingProfile = CustomSettingProfile.Construct(this.Session, raProfile, sourceType, model.Name);
                        }
                    }

                    // Network list handling matches the other overloads: only an empty list is
                    // filled, and in logical mode iSCSI adapters become LAN adapters.
                    if (machineProfile.NetworkProfiles.Count == 0)
                    {
                        if (!logicalFlag)
                        {
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.Name;
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                                }
                            }
                        }
                        else
                        {
                            foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfileDao.Enumerate(csProfile))
                            {
                                if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                                {
                                    ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                    tmpNetworkProfile = networkProfile;
                                    tmpNetworkProfile.Source = sourceType;
                                    tmpNetworkProfile.SourceName = model.Name;

                                    int dpgCount = 0;
                                    int dpgMngCount = 0;
                                    string connectedDevice = null;

                                    if ((tmpNetworkProfile.Type & NetworkType.Iscsi) > 0)
                                    {
                                        //ポートグループ名の再取得
                                        if (tmpNetworkProfile.ConnectedDevice != null)
                                        {
                                            Network networkDao = Session.GetDao<Network>();
                                            VlanDefinition vlanDao = Session.GetDao<VlanDefinition>();
                                            foreach (ZenvoNor.Model.Network network in networkDao.EnumerateByName(tmpNetworkProfile.ConnectedDevice))
                                            {
                                                foreach (ZenvoNor.Model.VlanDefinition vlanConfig in vlanDao.Enumerate(network))
                                                {
                                                    if ((vlanConfig.PortGroupType & NetworkType.Management) > 0)
                                                    {
                                                        // Mgmt ポートグループを選択
                                                        connectedDevice = vlanConfig.Name;
                                                        dpgMngCount++;
                                                    }
                                                }
                                                dpgCount++;
                                            }
                                            if (dpgCount == 1 && dpgMngCount == 1)
                                            {
                                                tmpNetworkProfile.ConnectedDevice = connectedDevice;
                                            }
                                            else if ((tmpNetworkProfile.Type & NetworkType.Lan) == 0)
                                            {
                                                tmpNetworkProfile.ConnectedDevice = null;
                                            }
                                        }
                                        tmpNetworkProfile.Type ^= NetworkType.Iscsi;
                                        tmpNetworkProfile.Type |= NetworkType.Lan;
                                    }
                                    machineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                                }
                            }
                        }
                    }

                    bool rdmMode = false;

                    #region 同一Folder,ServerGroupにRdmモードのStorageProfileが存在するときはRdmモード固定
                    // rdmMode works as in the other overloads: LUNs from a scenario are added only
                    // when no earlier source supplied one.
                    if (machineProfile.StorageProfiles.Count != 0)
                    {
                        if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Lun))
                        {
                            rdmMode = true;
                        }
                    }
                    #endregion

                    foreach (ZenvoNor.Model.StorageProfile storageProfile in storageProfileDao.Enumerate(csProfile))
                    {
                        if (!rdmMode && storageProfile.Type == StorageType.Lun)
                        {
                            ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                            tmpStorageProfile = storageProfile;
                            tmpStorageProfile.Source = sourceType;
                            tmpStorageProfile.SourceName = model.Name;
                            tmpStorageProfile.Name = null; // LunListは未使用なので。
                            machineProfile.StorageProfiles.Add(tmpStorageProfile);
                        }
                        if (storageProfile.Type == StorageType.Disk)
                        {
                            if (IsContainStorageType(machineProfile.StorageProfiles, StorageType.Disk))
                            {
                                int i = 0;
                                foreach (ZenvoNor.Model.StorageProfile myStorageProfile in machineProfile.StorageProfiles)
                                {
                                    if (myStorageProfile.Type == StorageType.Disk && myStorageProfile.Size == 0)
                                    {
                                        //システムディスクのサイズが0ならば
                                        machineProfile.StorageProfiles[i].Size = storageProfile.Size;
                                    }
                                    i++;
                                }
                            }
                            else
                            {
                                ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                                tmpStorageProfile = storageProfile;
                                tmpStorageProfile.Source = sourceType;
                                tmpStorageProfile.SourceName = model.Name;
                                tmpStorageProfile.Name = null; // LunListは未使用なので。
                                machineProfile.StorageProfiles.Add(tmpStorageProfile);
                            }
                        }
                    }
                    // Only the first computer-system profile of the scenario is merged; the cost
                    // step below runs even when the scenario has none.
                    break;  //named 1つしか取得しない。
                }

                //コストを持っていない場合にだけ上書きする
                if (machineProfile.ComputerSystemProfile == null)
                {
                    // With no computer-system profile anywhere, a bare one carrying only the
                    // scenario's Cost and CostSource is created. As a result, a merge that reaches
                    // a scenario never leaves ComputerSystemProfile null, and callers' null checks
                    // then cannot return null.
                    machineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                    machineProfile.ComputerSystemProfile.Cost = model.Cost;
                    machineProfile.ComputerSystemProfile.CostSource = sourceType;
                }
                else if (machineProfile.ComputerSystemProfile.Cost == 0)
                {
                    machineProfile.ComputerSystemProfile.Cost = model.Cost;
                    machineProfile.ComputerSystemProfile.CostSource = sourceType;
                }

            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// A linear scan that reports whether any entry has exactly the given StorageType; an empty
        /// list returns false.
        /// </summary>
        private bool IsContainStorageType(IList<ZenvoNor.Model.StorageProfile> storageProfiles, StorageType type)
        {
            foreach (ZenvoNor.Model.StorageProfile sProfile in storageProfiles)
            {
                if (sProfile.Type == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 物理マシンの構成情報を取得する
        /// </summary>
        /// <param name="machine">ローカルマシン情報</param>
        /// <returns>MachineProfile情報</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.Machine machine)
        {
            // Builds a profile from a machine's inventory rather than from stored profiles: name
            // and cost from the machine, the operating system from installed software, CPU and
            // memory from parts, then the network and storage entries. No Source or SourceName is
            // stamped on any part.
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");

            try
            {
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                returnMachineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                returnMachineProfile.ComputerSystemProfile.Name = machine.Name;
                // The machine's Capacity is used as the profile's Cost.
                returnMachineProfile.ComputerSystemProfile.Cost = machine.Capacity;

                InstalledSoftware installedsoftwaredao = Session.GetDao<InstalledSoftware>();
                // The first installed software of type OperatingSystem supplies the OS name; if
                // there is none, OperatingSystem is left unset.
                foreach (ZenvoNor.Model.InstalledSoftware softwaremodel in installedsoftwaredao.Enumerate(machine))
                {
                    if (softwaremodel.Type == SoftwareType.OperatingSystem)
                    {
                        returnMachineProfile.ComputerSystemProfile.OperatingSystem = softwaremodel.Name;
                        break;
                    }
                }

                Parts partsdao = Session.GetDao<Parts>();
                // Only the first processor part is read because of the break; with no processor
                // parts, CpuProfile stays as it was.
                foreach (ZenvoNor.Model.Parts partsmodel in partsdao.Enumerate(machine, PartsType.Processor))
                {
                    if (returnMachineProfile.CpuProfile == null)
                    {
                        returnMachineProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
                    }
                    int retValue = 0;
                    returnMachineProfile.CpuProfile.VirtualQuantity = partsmodel.Quantity;
                    // The share value is parsed as the weight, with 1000 as the fallback. A
                    // ShareValue of "500" gives 500, while null or an unparseable "abc" gives
                    // 1000.
                    if (partsmodel.ShareValue == null)
                    {
                        returnMachineProfile.CpuProfile.Weight = 1000;
                    }
                    else
                    {
                        returnMachineProfile.CpuProfile.Weight = int.TryParse(partsmodel.ShareValue, out retValue) ? retValue : 1000;
                    }
                    returnMachineProfile.CpuProfile.Limit = partsmodel.Limit;
                    returnMachineProfile.CpuProfile.Reservation = partsmodel.Reservation;
                    returnMachineProfile.CpuProfile.ResourceType = ResourceType.Processor;

                    break;
                }

                // Memory follows the CPU rules: first memory part only, quantity, weight (default
                // 1000), limit and reservation copied, and ResourceType set to Memory.
                foreach (ZenvoNor.Model.Parts partsmodel in partsdao.Enumerate(machine, PartsType.Memory))
                {
                    if (returnMachineProfile.MemoryProfile == null)
                    {
                        returnMachineProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
                    }
                    int retValue = 0;
                    returnMachineProfile.MemoryProfile.VirtualQuantity = partsmodel.Quantity;
                    if (partsmodel.ShareValue == null)
                    {
                        returnMachineProfile.MemoryProfile.Weight = 1000;
                    }
                    else
                    {
                        returnMachineProfile.MemoryProfile.Weight = int.TryParse(partsmodel.ShareValue, out retValue) ? retValue : 1000;
                    }
                    returnMachineProfile.MemoryProfile.Limit = partsmodel.Limit;
                    returnMachineProfile.MemoryProfile.Reservation = partsmodel.Reservation;
                    returnMachineProfile.MemoryProfile.ResourceType = ResourceType.Memory;
                    break;
                }

                // Network entries are appended first and storage entries second; both append to
                // the lists of the same result object.
                SetNetworkProfile(returnMachineProfile, machine);

                SetStorageProfile(returnMachineProfile, machine);

                return returnMachineProfile;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 物理マシン構成情報 NetworkProfile 取得
        /// </summary>
        /// <param name="returnMachineProfile"></param>
        /// <param name="machine"></param>
        private void SetNetworkProfile(ZenvoNor.Model.MachineProfile returnMachineProfile, ZenvoNor.Model.Machine machine)
        {
            // One LAN adapter entry is appended per network-interface part, typed Lan with the
            // Network resource type, whatever the part itself is.
            Parts partsDao = Session.GetDao<Parts>();
            TrafficShapingPolicy tspPolicyDao = Session.GetDao<TrafficShapingPolicy>();

            foreach (ZenvoNor.Model.Parts partsmodel in partsDao.Enumerate(machine, PartsType.NetworkInterface))
            {
                ZenvoNor.Model.NetworkProfile args = new ZenvoNor.Model.NetworkProfile();
                int retValue = 0;
                args.Type = NetworkType.Lan;
                args.ResourceType = ResourceType.Network;
                // The adapter index is parsed from the part's Location text. "2" gives 2, while
                // null or non-numeric text gives 0, so several adapters can end up with index 0.
                if (partsmodel.Location == null)
                {
                    args.IndexId = 0;
                }
                else
                {
                    args.IndexId = int.TryParse(partsmodel.Location, out retValue) ? retValue : 0;
                }
                args.Address = partsmodel.Address;
                args.ConnectedDevice = partsmodel.ConnectedDevice;
                args.Name = partsmodel.Name;
                args.DeviceName = partsmodel.Name;
                // ActiveState is the inverse of the part's Disabled flag.
                args.ActiveState = !partsmodel.Disabled;

                // Every traffic-shaping policy linked to the part is copied into the adapter's
                // policy list in enumeration order.
                foreach (ZenvoNor.Model.TrafficShapingPolicy tspmodel in tspPolicyDao.Enumerate(partsmodel))
                {
                    args.TrafficShapingPolicies.Add(tspmodel);
                }

                returnMachineProfile.NetworkProfiles.Add(args);
            }
        }

        /// <summary>
        /// Membership is decided by Identifier, not by reference, so two separately read objects
        /// for the same volume count as one. The storage code relies on this to remove duplicate
        /// volumes reached through several partitions.
        /// </summary>
        private bool IsContainDiskVolume(ZenvoNor.Model.DiskVolume diskVolume, List<ZenvoNor.Model.DiskVolume> volumeList)
        {
            foreach (ZenvoNor.Model.DiskVolume volume in volumeList)
            {
                if (diskVolume.Identifier == volume.Identifier)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// ServerDefinition配下の物理もしくは仮想マシンの構成情報を削除する
        /// </summary>
        /// <param name="model">ServerDefinition情報</param>
        public void Delete(ZenvoNor.Model.ServerDefinition model)
        {
            // Deletes every computer-system profile enumerated for the definition, named or not;
            // each delete goes through the ComputerSystemProfile DAO in the shared session.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile dao = Session.GetDao<ComputerSystemProfile>();
                foreach (ZenvoNor.Model.ComputerSystemProfile profile in dao.Enumerate(model))
                {
                    dao.Delete(profile);
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// ServerGroup配下の物理もしくは仮想マシンの構成情報を削除する
        /// </summary>
        /// <param name="model">ServerGroup情報</param>
        public void Delete(ZenvoNor.Model.ServerGroup model)
        {
            // Same as the definition overload, but for all computer-system profiles enumerated for
            // the group.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile dao = Session.GetDao<ComputerSystemProfile>();
                foreach (ZenvoNor.Model.ComputerSystemProfile profile in dao.Enumerate(model))
                {
                    dao.Delete(profile);
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Scenario配下の物理もしくは仮想マシンの構成情報を削除する
        /// </summary>
        /// <param name="model">Scenario情報</param>
        public void Delete(ZenvoNor.Model.Scenario model)
        {
            // Same pattern for all computer-system profiles enumerated for the scenario.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ComputerSystemProfile dao = Session.GetDao<ComputerSystemProfile>();
                foreach (ZenvoNor.Model.ComputerSystemProfile profile in dao.Enumerate(model))
                {
                    dao.Delete(profile);
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// ServerDefinition配下の物理もしくは仮想マシンの構成情報を取得する
        /// </summary>
        /// <param name="model">ServerDefinition情報</param>
        /// <returns>MachineProfile情報</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfileByServerDefinition(ZenvoNor.Model.ServerDefinition model)
        {
            // Merges only the server definition's own profile, with no group or scenario fallback;
            // null means the definition has no computer-system profile.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();
                GetProfile(model, returnMachineProfile, ProfileSource.ServerDefinition, false);
                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// ServerGroup配下の物理もしくは仮想マシンの構成情報を取得する
        /// </summary>
        /// <param name="model">ServerGroup情報</param>
        /// <returns>MachineProfile情報</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfileByServerGroup(ZenvoNor.Model.ServerGroup model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();
                // A Navigator group is returned right after merging, without the null check below.
                // Such a result can carry a null ComputerSystemProfile, whereas other group types
                // return null in that case.
                if (model.Type == ServerGroupType.Navigator)
                {
                    GetProfile(model, returnMachineProfile, ProfileSource.OwnerServerGroup, false);
                    return returnMachineProfile;
                }
                else if (model.Type == ServerGroupType.ServerFolder || model.Type == ServerGroupType.NetworkSlotFolder || model.Type == ServerGroupType.None)
                {
                    GetProfile(model, returnMachineProfile, ProfileSource.RunningServerGroup, false);
                }
                // Group types other than Navigator, the two folder types and None merge nothing
                // and always end here with null.
                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Scenario配下の物理もしくは仮想マシンの構成情報を取得する
        /// </summary>
        /// <param name="model">Scenario情報</param>
        /// <returns>MachineProfile情報</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfileByScenario(ZenvoNor.Model.Scenario model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();
                // Only a scenario with the Preset bit is merged; any other scenario yields null. A
                // Preset scenario always yields a non-null result because its merge creates a bare
                // computer-system profile when none exists.
                if ((model.Type & ScenarioType.Preset) > 0)
                {
                    GetProfile(model, returnMachineProfile, ProfileSource.UsingScenario, false);
                }
                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// List内のNamed構成情報を削除する
        /// </summary>
        /// <param name="lists">Named構成情報</param>
        public void DeleteNamedMachineProfile(List<ZenvoNor.Model.MachineProfile> lists)
        {
            // The list must be non-null. Each entry's ComputerSystemProfile is passed to the DAO's
            // Delete in list order, and entries are not checked individually.
            Utility.ThrowNullException(Utility.GetMethodName(), lists, "list");

            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                foreach (ZenvoNor.Model.MachineProfile profile in lists)
                {
                    csDao.Delete(profile.ComputerSystemProfile);
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 指定したProfile名のNamedな構成情報を取得する
        /// </summary>
        /// <param name="profileName">Named名</param>
        /// <returns>Named構成情報</returns>
        public ZenvoNor.Model.MachineProfile Find(string profileName)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), profileName, "profileName");

            try
            {
                // The name lookup may return null when no computer-system profile has that name;
                // that null is passed to the caller unchanged.
                return GetMachineProfileByName(profileName);
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        private ZenvoNor.Model.MachineProfile GetMachineProfileByName(string profileName)
        {
            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                // The DAO finds a computer-system profile by name; the full machine profile is
                // then assembled from it and its parts.
                ZenvoNor.Model.ComputerSystemProfile profile = csDao.Find(profileName);
                if (profile != null)
                {
                    return GetMachineProfile(profile);
                }
                else
                {
                    return null;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 指定したIDのNamed構成情報を取得する
        /// </summary>
        /// <param name="identifier">ID</param>
        /// <returns>Named構成情報</returns>
        public ZenvoNor.Model.MachineProfile Find(Guid identifier)
        {
            try
            {
                // Works like Find by name, but the lookup key is the profile's Guid; an unknown
                // identifier yields null.
                return GetMachineProfileByIdentifier(identifier);
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }


        private ZenvoNor.Model.MachineProfile GetMachineProfileByIdentifier(Guid identifier)
        {
            try
            {
                ComputerSystemProfile csDao = Session.GetDao<ComputerSystemProfile>();
                ZenvoNor.Model.ComputerSystemProfile profile = csDao.Find(identifier);
                if (profile != null)
                {
                    return GetMachineProfile(profile);
                }
                else
                {
                    return null;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// Assembles one computer-system profile and its parts into a MachineProfile without source
        /// stamping, apart from the custom setting, which is built with ProfileSource.None and no
        /// name. A null argument yields null; otherwise a profile is returned even when it has no
        /// parts. Find and both enumerations build their results through this method.
        /// </summary>
        internal ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.ComputerSystemProfile computerSystemProfile)
        {
            try
            {
                ComputerSystemProfile computersystemprofiledao = Session.GetDao<ComputerSystemProfile>();
                ResourceAllocationBase resourceallocationbasedao = Session.GetDao<ResourceAllocationBase>();
                NetworkProfile networkProfiledao = Session.GetDao<NetworkProfile>();
                StorageProfile storageProfiledao = Session.GetDao<StorageProfile>();
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                if (computerSystemProfile != null)
                {
                    if (returnMachineProfile.ComputerSystemProfile == null)
                    {
                        returnMachineProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
                        returnMachineProfile.ComputerSystemProfile = computerSystemProfile;
                    }

                    // Parts are sorted by ResourceType into the memory, processor and
                    // custom-setting slots, and the first of each type wins.
                    foreach (ZenvoNor.Model.ResourceAllocationBase raProfile in resourceallocationbasedao.Enumerate(computerSystemProfile))
                    {
                        if (raProfile.ResourceType == ResourceType.Memory)
                        {
                            if (returnMachineProfile.MemoryProfile == null)
                            {
                                returnMachineProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                returnMachineProfile.MemoryProfile = raProfile;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.Processor)
                        {
                            if (returnMachineProfile.CpuProfile == null)
                            {
                                returnMachineProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
                                returnMachineProfile.CpuProfile = raProfile;
                            }
                        }
                        else if (raProfile.ResourceType == ResourceType.CustomSetting && returnMachineProfile.CustomSettingProfile == null)
                        {
                            returnMachineProfile.CustomSettingProfile = CustomSettingProfile.Construct(this.Session, raProfile, ProfileSource.None, null);
                        }

                    }

                    if (returnMachineProfile.NetworkProfiles.Count == 0)
                    {
                        // Only adapters with the Lan or Iscsi bit are kept, and they are added
                        // unchanged with no logical rewrite.
                        foreach (ZenvoNor.Model.NetworkProfile networkProfile in networkProfiledao.Enumerate(computerSystemProfile))
                        {
                            if ((networkProfile.Type & NetworkType.Lan) > 0 || (networkProfile.Type & NetworkType.Iscsi) > 0)
                            {
                                ZenvoNor.Model.NetworkProfile tmpNetworkProfile = new ZenvoNor.Model.NetworkProfile();
                                tmpNetworkProfile = networkProfile;
                                returnMachineProfile.NetworkProfiles.Add(tmpNetworkProfile);
                            }
                        }
                    }

                    bool rdmMode = false;

                    #region 同一ServerDefinitionにRdmモードのStorageProfileが存在するときはRdmモード固定
                    if (returnMachineProfile.StorageProfiles.Count != 0)
                    {
                        if (IsContainStorageType(returnMachineProfile.StorageProfiles, StorageType.Lun))
                        {
                            rdmMode = true;
                        }
                    }
                    #endregion

                    // SystemDisk and ExtendedDisk entries are always added. LUNs are added unless
                    // rdmMode is set. Of the Disk entries, only the first is kept, and later ones
                    // are skipped rather than used to fill sizes as in GetProfile.
                    foreach (ZenvoNor.Model.StorageProfile storageProfile in storageProfiledao.Enumerate(computerSystemProfile))
                    {
                        // this version's disks of a named profile (the shell's and the console's system and extended disks)
                        if (storageProfile.Type == StorageType.SystemDisk || storageProfile.Type == StorageType.ExtendedDisk)
                        {
                            returnMachineProfile.StorageProfiles.Add(storageProfile);
                        }
                        if (!rdmMode && storageProfile.Type == StorageType.Lun)
                        {
                            ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                            tmpStorageProfile = storageProfile;
                            returnMachineProfile.StorageProfiles.Add(tmpStorageProfile);
                        }
                        if (storageProfile.Type == StorageType.Disk)
                        {
                            if (!IsContainStorageType(returnMachineProfile.StorageProfiles, StorageType.Disk))
                            {
                                ZenvoNor.Model.StorageProfile tmpStorageProfile = new ZenvoNor.Model.StorageProfile();
                                tmpStorageProfile = storageProfile;
                                returnMachineProfile.StorageProfiles.Add(tmpStorageProfile);
                            }
                        }
                    }

                    return returnMachineProfile;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
            // Reached only when the computer-system profile argument is null.
            return null;
        }
        #endregion

        #region for MachineProfile

        /// <summary>
        /// プール内のマシンの共有データを一覧する
        /// </summary>
        /// <param name="tenant">プール（ServerGroup）情報</param>
        /// <param name="type">プール種別</param>
        /// <returns>プール内の共有設定一覧</returns>
        public IEnumerable<ZenvoNor.Model.MachineProfile> EnumerateInTenant(ZenvoNor.Model.ServerGroup tenant, ResourcePoolType type)
        {
            // Each computer-system profile the DAO finds for the tenant and pool type is expanded
            // to a full machine profile. The list is built completely inside the try, so a
            // SqlException raised while enumerating is still wrapped; a lazy iterator would raise
            // it only when the caller enumerates, outside this handler.
            Utility.ThrowNullException(Utility.GetMethodName(), tenant, "tenant");

            try
            {
                ComputerSystemProfile computersystemprofiledao = Session.GetDao<ComputerSystemProfile>();
                List<ZenvoNor.Model.MachineProfile> machineList = new List<ZenvoNor.Model.MachineProfile>();

                foreach (ZenvoNor.Model.ComputerSystemProfile profile in computersystemprofiledao.EnumerateInTenant(tenant, type))
                {
                    ZenvoNor.Model.MachineProfile returnMachineProfile = GetMachineProfile(profile);
                    if (returnMachineProfile != null)
                    {
                        machineList.Add(returnMachineProfile);
                    }
                }
                // The result is a fully built list, so later changes in the database do not affect
                // it.
                return machineList;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 全てのテナントの仮想マシンポリシーから、共有参照されている物理マシンのポリシーを取得します。
        /// </summary>
        /// <returns>共有されている物理マシンのポリシーリスト</returns>
        public IEnumerable<ZenvoNor.Model.MachineProfile> EnumeratePublicResource()
        {
            try
            {
                ComputerSystemProfile computersystemprofiledao = Session.GetDao<ComputerSystemProfile>();
                List<ZenvoNor.Model.MachineProfile> machineList = new List<ZenvoNor.Model.MachineProfile>();

                // Same eager pattern as EnumerateInTenant, but over the shared named
                // computer-system profiles the DAO returns.
                foreach (ZenvoNor.Model.ComputerSystemProfile profile in computersystemprofiledao.EnumerateSharedNamedMachineProfile())
                {
                    ZenvoNor.Model.MachineProfile returnMachineProfile = GetMachineProfile(profile);
                    if (returnMachineProfile != null)
                    {
                        machineList.Add(returnMachineProfile);
                    }
                }
                return machineList;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// 物理マシンターゲットの構成情報取得要求
        /// </summary>
        /// <param name="group">MachineProfile情報取得ターゲットとなるServerGroup情報</param>
        /// <param name="logicalFlag">論理構成</param>
        /// <returns>配備順序</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.ServerGroup group, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), group, "group");

            try
            {
                // Without logicalFlag this is exactly GetMachineProfile(group); the code below
                // runs only in logical mode.
                if (!logicalFlag)
                {
                    return GetMachineProfile(group);
                }

                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                Scenario scenarioDao = Session.GetDao<Scenario>();

                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                // The logical path repeats the Navigator and folder branches with logicalFlag
                // passed through. It has no Vm or General branch, so those group types return null
                // in logical mode, while the non-logical path does read them.
                if (group.Type == ServerGroupType.Navigator)
                {
                    GetProfile(group, returnMachineProfile, ProfileSource.OwnerServerGroup, logicalFlag);
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(group))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                            break;
                        }
                    }

                    if (returnMachineProfile.ComputerSystemProfile == null)
                    {
                        return null;
                    }
                    else
                    {
                        return returnMachineProfile;
                    }

                }
                else if (group.Type == ServerGroupType.ServerFolder || group.Type == ServerGroupType.NetworkSlotFolder || group.Type == ServerGroupType.None)
                {
                    GetProfile(group, returnMachineProfile, ProfileSource.RunningServerGroup, logicalFlag);

                    ZenvoNor.Model.ServerGroup sfgroup = serverGroupDao.GetParent(group);

                    if (sfgroup != null)
                    {
                        GetProfile(sfgroup, returnMachineProfile, ProfileSource.OwnerServerGroup, logicalFlag);
                    }

                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(group))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                            break;
                        }
                    }
                    if (sfgroup != null)
                    {
                        foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(sfgroup))
                        {
                            if ((scenario.Type & ScenarioType.Preset) > 0)
                            {
                                GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                                break;
                            }
                        }
                    }
                }

                // As in the non-logical method, only folder-type and None groups reach this point
                // with a profile and get the group's name as ModelName.
                if (returnMachineProfile.ComputerSystemProfile != null)
                {
                    returnMachineProfile.ComputerSystemProfile.ModelName = group.Name;
                }
                else
                {
                    return null;
                }

                return returnMachineProfile;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        // <summary>
        // 物理マシンターゲットの構成情報取得要求
        // </summary>
        // <param name="serverDefinition">MachineProfile情報取得ターゲットとなるServerDefinition情報</param>
        // <param name="group">MachineProfile情報取得ターゲットとなるServerGroup情報</param>
        // <param name="logicalFlag">論理構成</param>
        // <returns>配備順序</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.Model.ServerDefinition serverDefinition, ZenvoNor.Model.ServerGroup group, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), serverDefinition, "serverDefinition");

            try
            {
                if (!logicalFlag)
                {
                    // Without logicalFlag the two-argument overload does all the work; the
                    // remainder is the same precedence chain with logicalFlag passed to every
                    // GetProfile call.
                    return GetMachineProfile(serverDefinition, group);
                }

                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                ZenvoNor.Model.ServerGroup currentGroup = group;
                // The result is filled in place in the same order as the non-logical overload:
                // definition, running or given group, owner, then the first preset scenario of the
                // definition, the current group and the owner.
                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();

                //Profile(ServerDefinition)
                GetProfile(serverDefinition, returnMachineProfile, ProfileSource.ServerDefinition, logicalFlag);
                //Profile(Running : ServerGroup)
                if (currentGroup == null)
                {
                    currentGroup = serverGroupDao.GetRunning(serverDefinition);
                    if (currentGroup != null)
                    {
                        GetProfile(currentGroup, returnMachineProfile, ProfileSource.RunningServerGroup, logicalFlag);
                    }
                    else
                    {
                        ZenvoNor.Model.ServerGroup owner = serverGroupDao.GetOwner(serverDefinition);
                        if (owner != null)
                        {
                            foreach (ZenvoNor.Model.ServerGroup ownerFolder in serverGroupDao.Enumerate(owner)) //未保存のとき
                            {
                                GetProfile(ownerFolder, returnMachineProfile, ProfileSource.RunningServerGroup, logicalFlag);
                                currentGroup = ownerFolder;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (group.Type == ServerGroupType.ServerFolder || group.Type == ServerGroupType.NetworkSlotFolder || group.Type == ServerGroupType.None)
                    {
                        GetProfile(group, returnMachineProfile, ProfileSource.RunningServerGroup, logicalFlag);
                    }
                }
                //Profile(OWNER : ServerFarm)
                ZenvoNor.Model.ServerGroup fp = serverGroupDao.GetOwner(serverDefinition);
                if (fp != null)
                {
                    GetProfile(fp, returnMachineProfile, ProfileSource.OwnerServerGroup, logicalFlag);
                }

                Scenario scenarioDao = Session.GetDao<Scenario>();
                foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(serverDefinition))
                {
                    if ((scenario.Type & ScenarioType.Preset) > 0)
                    {
                        GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                        break;
                    }
                }

                if (currentGroup != null)
                {
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(currentGroup))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                            break;
                        }
                    }
                }

                if (fp != null)
                {
                    foreach (ZenvoNor.Model.Scenario scenario in scenarioDao.Enumerate(fp))
                    {
                        if ((scenario.Type & ScenarioType.Preset) > 0)
                        {
                            GetProfile(scenario, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                            break;
                        }
                    }
                }

                // ModelName comes from the current group, which may be the given group, the
                // running group or the first group under the owner.
                if (currentGroup != null && returnMachineProfile.ComputerSystemProfile != null)
                {
                    returnMachineProfile.ComputerSystemProfile.ModelName = currentGroup.Name;
                }

                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }

            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }

        /// <summary>
        /// プール内のScenarioに適用されているテンプレートの情報を取得する
        /// </summary>
        /// <param name="model">プール情報</param>
        /// <param name="logicalFlag">論理構成情報取得</param>
        /// <returns>共有設定</returns>
        public ZenvoNor.Model.MachineProfile GetMachineProfileByScenario(ZenvoNor.Model.Scenario model, bool logicalFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                // Without logicalFlag this is the plain scenario lookup; in logical mode the
                // scenario's iSCSI adapters are rewritten as LAN adapters.
                if (!logicalFlag)
                {
                    return GetMachineProfileByScenario(model);
                }

                ZenvoNor.Model.MachineProfile returnMachineProfile = new ZenvoNor.Model.MachineProfile();
                if ((model.Type & ScenarioType.Preset) > 0)
                {
                    GetProfile(model, returnMachineProfile, ProfileSource.UsingScenario, logicalFlag);
                }
                if (returnMachineProfile.ComputerSystemProfile == null)
                {
                    return null;
                }
                else
                {
                    return returnMachineProfile;
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, new object[] { e.Number, e.Message });
            }
        }
        #endregion

        #region Get StorageProfile

        /// <summary>
        /// 物理マシン構成情報 DiskVolume 取得
        /// </summary>
        /// <param name="returnMachineProfile"></param>
        /// <param name="machine"></param>
        private void SetStorageProfile(ZenvoNor.Model.MachineProfile returnMachineProfile, ZenvoNor.Model.Machine machine)
        {
            // Builds the physical machine's storage entries in three groups, system, data and RDM,
            // each appended in that order by SetStorageProfileByDiskVolume.
            DiskPartitionDetail diskPartitionDetailDao = Session.GetDao<DiskPartitionDetail>();
            DiskVolume diskVolumeDao = Session.GetDao<DiskVolume>();
            Machine machineDao = Session.GetDao<Machine>();

            List<ZenvoNor.Model.DiskPartitionDetail> systemPartitionList = new List<ZenvoNor.Model.DiskPartitionDetail>();
            List<ZenvoNor.Model.DiskPartitionDetail> dataPartitionList = new List<ZenvoNor.Model.DiskPartitionDetail>();

            List<ZenvoNor.Model.DiskVolume> dataVolumeList = new List<ZenvoNor.Model.DiskVolume>();
            List<ZenvoNor.Model.DiskVolume> dataPartitionVolume = new List<ZenvoNor.Model.DiskVolume>();
            List<ZenvoNor.Model.DiskVolume> sabunDataPartitionVolume = new List<ZenvoNor.Model.DiskVolume>();

            List<ZenvoNor.Model.DiskVolume> systemVolumeList = new List<ZenvoNor.Model.DiskVolume>();
            List<ZenvoNor.Model.DiskVolume> systemPartitionVolume = new List<ZenvoNor.Model.DiskVolume>();
            List<ZenvoNor.Model.DiskVolume> sabunSystemPartitionVolume = new List<ZenvoNor.Model.DiskVolume>();//複数選ばれてしまった場合にソートされるべきもの

            List<ZenvoNor.Model.DiskPartitionDetail> rdmPartitionList = new List<ZenvoNor.Model.DiskPartitionDetail>();

            // Each partition detail goes into the first category it matches: system when it has
            // the System bit and a positive size, data when it has Data, lacks Shared and has a
            // positive size, and otherwise RDM when its volume type is Rdm. A detail matching none
            // of these is ignored.
            foreach (ZenvoNor.Model.DiskPartitionDetail detailModel in diskPartitionDetailDao.Enumerate(machine))
            {
                if ((detailModel.DiskPartition.Type & DiskType.System) > 0 && detailModel.DiskPartition.Size > 0)
                {
                    systemPartitionList.Add(detailModel);
                }
                else if ((detailModel.DiskPartition.Type & DiskType.Data) > 0 && (detailModel.DiskPartition.Type & DiskType.Shared) == 0 && detailModel.DiskPartition.Size > 0)
                {
                    dataPartitionList.Add(detailModel);
                }
                else if (detailModel.VolumeType == DiskVolumeType.Rdm)
                {
                    rdmPartitionList.Add(detailModel);
                }
            }

            if (systemPartitionList.Count > 0)
            {//システムディスクが存在するとき
                foreach (ZenvoNor.Model.DiskPartitionDetail detailModel in systemPartitionList)
                {//システムパーティション(複数ある可能性ありで)

                    // A volume reached through several system partitions is collected once,
                    // because IsContainDiskVolume compares Identifiers.
                    foreach (ZenvoNor.Model.DiskVolume volumeModel in diskVolumeDao.Enumerate(detailModel.DiskPartition))
                    {
                        if (!IsContainDiskVolume(volumeModel, systemVolumeList))
                        {
                            systemVolumeList.Add(volumeModel);
                        }
                    }
                }

                // mchCount is reset for each volume and counts the machines linked to it; volumes
                // used by more than one machine go into systemPartitionVolume.
                int mchCount = 0;
                foreach (ZenvoNor.Model.DiskVolume systemVolume in systemVolumeList)
                {
                    mchCount = 0;
                    foreach (ZenvoNor.Model.Machine machineModel in machineDao.Enumerate(systemVolume))
                    {
                        mchCount++;
                    }
                    if (mchCount > 1)
                    {//共有のボリュームだったら
                        systemPartitionVolume.Add(systemVolume);
                    }
                }

                // Volume choice has three cases. Exactly one shared volume is used directly.
                // Several shared volumes are narrowed to those with the smallest Number and then
                // sorted by Name. With no shared volume, all system volumes are narrowed the same
                // way. Only the first volume of the list passed on is used.
                if (systemVolumeList.Count >= 1 && systemPartitionVolume.Count == 1)
                {
                    SetStorageProfileByDiskVolume(returnMachineProfile, systemPartitionVolume, systemPartitionList, DiskType.System, machine);
                }
                else if (systemVolumeList.Count > 1 && systemPartitionVolume.Count > 1)
                {
                    // List.Sort is not stable, so volumes that tie on Number have no defined order
                    // until they are sorted by Name below.
                    systemPartitionVolume.Sort(delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                    {
                        return volume1.Number.CompareTo(volume2.Number);//Numberの小さい順
                    });

                    // Keeps every volume whose Number equals the smallest, so ties on Number
                    // survive into the Name sort.
                    foreach (ZenvoNor.Model.DiskVolume volumeModel in systemPartitionVolume)
                    {
                        if (systemPartitionVolume[0].Number == volumeModel.Number)
                        {
                            sabunSystemPartitionVolume.Add(volumeModel);
                        }
                    }
                    if (sabunSystemPartitionVolume.Count > 1)
                    {
                        sabunSystemPartitionVolume.Sort(delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                        {
                            return volume1.Name.CompareTo(volume2.Name);//Nameの小さい順に（システムパーティションの順で）
                        });
                    }

                    SetStorageProfileByDiskVolume(returnMachineProfile, sabunSystemPartitionVolume, systemPartitionList, DiskType.System, machine);
                }
                else if (systemVolumeList.Count > 0)
                {
                    // With no shared system volume, for example volumes Number 2 "x", Number 1
                    // "vol-b" and Number 1 "vol-a", the Number filter keeps the two Number 1
                    // volumes and the Name sort puts "vol-a" first, so "vol-a" becomes the system
                    // volume.
                    systemVolumeList.Sort(delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                    {
                        return volume1.Number.CompareTo(volume2.Number);//Numberの小さい順
                    });
                    foreach (ZenvoNor.Model.DiskVolume volumeModel in systemVolumeList)
                    {//インデックスの小さいもの
                        if (systemVolumeList[0].Number == volumeModel.Number)
                        {
                            sabunSystemPartitionVolume.Add(volumeModel);
                        }
                    }
                    sabunSystemPartitionVolume.Sort(delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                    {
                        return volume1.Name.CompareTo(volume2.Name);//Nameの小さい順に（システムパーティションの順で）
                    });

                    SetStorageProfileByDiskVolume(returnMachineProfile, sabunSystemPartitionVolume, systemPartitionList, DiskType.System, machine);
                }
            }
            // Data volumes are ordered with the smallest-Number group first, sorted by Name,
            // followed by the rest in Number order. For example, 0 "b", 0 "a" and 3 "c" give the
            // order a, b, c.
            if (dataPartitionList.Count > 0)
            {//データディスクが存在するとき
                foreach (ZenvoNor.Model.DiskPartitionDetail detailModel in dataPartitionList)
                {
                    foreach (ZenvoNor.Model.DiskVolume volumeModel in diskVolumeDao.Enumerate(detailModel.DiskPartition))
                    {
                        if (!IsContainDiskVolume(volumeModel, dataPartitionVolume))
                        {
                            dataPartitionVolume.Add(volumeModel);
                        }
                    }
                }
                if (dataPartitionVolume.Count > 0)
                {
                    dataPartitionVolume.Sort(
                    delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                    {
                        return volume1.Number.CompareTo(volume2.Number);//Numberの小さい順
                    });

                    foreach (ZenvoNor.Model.DiskVolume volumeModel in dataPartitionVolume)
                    {
                        if (dataPartitionVolume[0].Number == volumeModel.Number)
                        {
                            sabunDataPartitionVolume.Add(volumeModel);
                        }
                    }
                    if (sabunDataPartitionVolume.Count > 1)
                    {
                        sabunDataPartitionVolume.Sort(
                        delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                        {
                            return volume1.Name.CompareTo(volume2.Name);//Nameの小さい順に
                        });
                    }

                    foreach (ZenvoNor.Model.DiskVolume volumeModel in sabunDataPartitionVolume)
                    {
                        dataVolumeList.Add(volumeModel);
                    }

                    // Volumes already taken from the smallest-Number group are skipped by
                    // Identifier, so each volume appears once in dataVolumeList.
                    foreach (ZenvoNor.Model.DiskVolume volumeModel in dataPartitionVolume)
                    {//$PhysicalPartition0$を最後に持ってきます。
                        if (!IsContainDiskVolume(volumeModel, dataVolumeList))
                        {
                            dataVolumeList.Add(volumeModel);
                        }
                    }

                    // One data storage entry per volume is built from this ordered list, so the
                    // order here becomes the order of the storage entries.
                    SetStorageProfileByDiskVolume(returnMachineProfile, dataVolumeList, dataPartitionList, DiskType.Data, machine);
                }
            }

            if (rdmPartitionList.Count > 0)
            {//Rdmディスク
                List<ZenvoNor.Model.DiskVolume> volumeList = new List<ZenvoNor.Model.DiskVolume>();

                foreach (ZenvoNor.Model.DiskPartitionDetail detailModel in rdmPartitionList)
                {
                    // RDM details point at their volume through VolumeId; each volume is read
                    // once, duplicates are removed by Identifier, and the result is sorted by
                    // Number.
                    ZenvoNor.Model.DiskVolume volumeModel = diskVolumeDao.Read(detailModel.VolumeId);
                    if (!IsContainDiskVolume(volumeModel, volumeList))
                    {
                        volumeList.Add(volumeModel);
                    }
                }

                volumeList.Sort(
                delegate(ZenvoNor.Model.DiskVolume volume1, ZenvoNor.Model.DiskVolume volume2)
                {
                    return volume1.Number.CompareTo(volume2.Number);//Numberの小さい順
                });

                // DiskType.None selects the RDM branch of SetStorageProfileByDiskVolume.
                SetStorageProfileByDiskVolume(returnMachineProfile, volumeList, rdmPartitionList, DiskType.None, machine);
            }
        }

        /// <summary>
        /// 物理マシンプロファイル情報ストレージ設定：ボリュームリストより
        /// </summary>
        /// <param name="returnMachineProfile">物理マシン単位の構成情報</param>
        /// <param name="volumeList">DiskVolume情報</param>
        /// <param name="partitionList">DiskPartition詳細情報リスト</param>
        /// <param name="type">物理パーティション種別</param>
        /// <param name="machine"></param>
        private void SetStorageProfileByDiskVolume(ZenvoNor.Model.MachineProfile returnMachineProfile, List<ZenvoNor.Model.DiskVolume> volumeList, List<ZenvoNor.Model.DiskPartitionDetail> partitionList, DiskType type, ZenvoNor.Model.Machine machine)
        {
            // The type argument chooses the mode. System builds at most one Disk entry from the
            // first volume, Data builds at most one Lun-typed entry per volume, and None builds
            // one Rdm entry per matching detail of each Rdm volume.
            DiskPartition diskPartitionDao = Session.GetDao<DiskPartition>();
            DiskVolume diskVolumeDao = Session.GetDao<DiskVolume>();

            if (type == DiskType.System)
            {
                // In System mode the list must be non-empty because only volumeList[0] is read;
                // each caller passes a list holding at least one volume.
                foreach (ZenvoNor.Model.DiskPartition diskPartitionModel in diskPartitionDao.Enumerate(volumeList[0]))
                {
                    ZenvoNor.Model.DiskPartitionDetail partitionDetailModel = GetContainDiskPartition(diskPartitionModel, partitionList);

                    // A partition qualifies only if it has the System bit, a positive size and a
                    // matching detail in partitionList; the detail supplies LUN position, bus,
                    // controller type and controller id.
                    if ((diskPartitionModel.Type & DiskType.System) > 0 && diskPartitionModel.Size > 0 && partitionDetailModel != null)
                    {
                        ZenvoNor.Model.StorageProfile storageProfile = new ZenvoNor.Model.StorageProfile();
                        storageProfile.Number = volumeList[0].Number;
                        storageProfile.DeviceName = volumeList[0].Name;
                        storageProfile.Name = diskPartitionModel.Name;
                        storageProfile.Size = diskPartitionModel.Size;
                        storageProfile.Type = StorageType.Disk;
                        storageProfile.DiskType = diskPartitionModel.Type;
                        storageProfile.DevicePath = diskPartitionModel.DeviceFilePath;
                        storageProfile.ResourceType = ResourceType.Storage;

                        // The first child partition carrying the Location bit gives the entry's
                        // Location; without one, Location stays unset.
                        foreach (ZenvoNor.Model.DiskPartition childrenPartitionModel in diskPartitionDao.Enumerate(diskPartitionModel))
                        {//システムパーティションのpartitionName$vdd$n
                            if ((childrenPartitionModel.Type & DiskType.Location) > 0)
                            {
                                storageProfile.Location = childrenPartitionModel.Name;
                                break;
                            }
                        }

                        storageProfile.Position = partitionDetailModel.Lun;
                        storageProfile.BusNumber = partitionDetailModel.BusNumber;
                        storageProfile.ControllerType = partitionDetailModel.ControllerType;
                        storageProfile.ControllerId = partitionDetailModel.Uuid;
                        storageProfile.VMDiskPartitionId = diskPartitionModel.Identifier;

                        // Weight, limit and reservation are copied from the machine-volume
                        // relation when one exists; otherwise the entry keeps its defaults.
                        if (machine != null && volumeList[0] != null && storageProfile != null)
                        {
                            ReadSIOC(machine.Identifier, volumeList[0].Identifier, storageProfile);
                        }

                        returnMachineProfile.StorageProfiles.Add(storageProfile);
                        // The break stops after the first qualifying partition, so the system
                        // group never yields more than one storage entry.
                        break;
                    }
                }
            }
            else if (type == DiskType.Data)
            {
                // LUN sizes are rounded down in steps of minimumLunSizeRange times 1024, with a
                // step of 10 unless the LunSizeRange general parameter holds another integer.
                int minimumLunSizeRange = 10;
                int levelOfConversion = 1024;
                #region 最少して残サイズ算出
                GeneralParameter generalParameterDao = Session.GetDao<GeneralParameter>();
                ZenvoNor.Model.GeneralParameter generalparameterModel = generalParameterDao.Read("LunSizeRange");
                if (generalparameterModel != null)
                {
                    // An unparseable parameter value falls back to 10, because the ternary
                    // replaces whatever TryParse wrote to the variable.
                    minimumLunSizeRange = int.TryParse(generalparameterModel.Value, out minimumLunSizeRange) ? minimumLunSizeRange : 10;
                }//それ以外は最少　$PhysicalPartition0$
                #endregion

                foreach (ZenvoNor.Model.DiskVolume volumeModel in volumeList)
                {
                    foreach (ZenvoNor.Model.DiskPartition diskPartitionModel in diskPartitionDao.Enumerate(volumeModel))
                    {
                        ZenvoNor.Model.DiskPartitionDetail partitionDetailModel = GetContainDiskPartition(diskPartitionModel, partitionList);

                        // Only partitions that appear in the data detail list produce an entry;
                        // the break below stops after the first one on each volume.
                        if (partitionDetailModel != null)
                        {//データディスクのパーティションが含まれていたら
                            ZenvoNor.Model.StorageProfile storageProfile = new ZenvoNor.Model.StorageProfile();

                            if ((diskPartitionModel.Type & DiskType.Lun) > 0)
                            {//LUNプロファイル
                                // For a LUN partition the RDM lookup fills DeviceName, Location,
                                // PhysicalName, UniqueId and DiskPartitionId first. The
                                // assignments after this branch overwrite Number, Name, Size and
                                // Type, but keep those lookup fields.
                                GetStorageProfileForRdmLun(volumeModel, diskPartitionModel, machine, storageProfile);
                                int loopCount = 0;
                                if (diskPartitionModel.Size >= minimumLunSizeRange * levelOfConversion)
                                {
                                    // The size is rounded down to a multiple of the step and
                                    // converted to units of 1024. For example, Size 25000 with
                                    // step 10 gives 25000 - 4520 = 20480, then 20480 / 1024 = 20,
                                    // and 20 - 20 % 10 = 20; Size 9000 is below 10240 and stays 0.
                                    loopCount = (diskPartitionModel.Size - diskPartitionModel.Size % (minimumLunSizeRange * levelOfConversion))  / levelOfConversion;
                                    loopCount = loopCount - loopCount % minimumLunSizeRange;
                                }
                                // AllocationUnits is stored as text, so the example above yields
                                // "20" and a size below one step yields "0".
                                storageProfile.AllocationUnits = string.Format("{0}", loopCount);
                            }
                            else
                            {
                                // A non-LUN data partition takes its DeviceName from the volume
                                // and its Location from the first child partition with the
                                // Location bit.
                                storageProfile.DeviceName = volumeModel.Name;
                                foreach (ZenvoNor.Model.DiskPartition childrenPartitionModel in diskPartitionDao.Enumerate(diskPartitionModel))
                                {
                                    if ((childrenPartitionModel.Type & DiskType.Location) > 0)
                                    {
                                        storageProfile.Location = childrenPartitionModel.Name;
                                        break;
                                    }
                                }
                            }

                            storageProfile.Number = volumeModel.Number;
                            storageProfile.Name = diskPartitionModel.Name;
                            storageProfile.Size = diskPartitionModel.Size;
                            // Every data entry is typed StorageType.Lun, whether or not its
                            // partition carries the Lun disk-type bit; DiskType keeps the
                            // partition's own flags.
                            storageProfile.Type = StorageType.Lun;
                            storageProfile.DiskType = diskPartitionModel.Type;
                            storageProfile.DevicePath = diskPartitionModel.DeviceFilePath;
                            storageProfile.ResourceType = ResourceType.Storage;

                            storageProfile.Position = partitionDetailModel.Lun;
                            storageProfile.BusNumber = partitionDetailModel.BusNumber;
                            storageProfile.ControllerType = partitionDetailModel.ControllerType;
                            storageProfile.ControllerId = partitionDetailModel.Uuid;
                            storageProfile.VMDiskPartitionId = diskPartitionModel.Identifier;

                            if (machine != null && volumeModel != null && storageProfile != null)
                            {
                                ReadSIOC(machine.Identifier, volumeModel.Identifier, storageProfile);
                            }

                            returnMachineProfile.StorageProfiles.Add(storageProfile);

                            break;//1つしか取れないため
                        }
                    }
                }

            }
            else if (type == DiskType.None)
            {//Rdm
                // Only volumes of type Rdm are used. Each detail whose VolumeId matches produces
                // its own entry, so a volume reached by two details yields two entries.
                foreach (ZenvoNor.Model.DiskVolume volumeModel in volumeList)
                {
                    if (volumeModel.Type == DiskVolumeType.Rdm)
                    {
                        foreach (ZenvoNor.Model.DiskPartitionDetail partitionDetailModel in partitionList)
                        {
                            if (volumeModel.Identifier == partitionDetailModel.VolumeId)
                            {
                                ZenvoNor.Model.StorageProfile storageProfile = new ZenvoNor.Model.StorageProfile();
                                // When the detail's partition Identifier equals Guid.Empty, the
                                // entry is built from the volume and the controller data alone,
                                // with no name, path or location, and ReadSIOC is not called.
                                if (partitionDetailModel.DiskPartition.Identifier == Guid.Empty)
                                {
                                    storageProfile.Name = null;
                                    storageProfile.Type = StorageType.Rdm;
                                    storageProfile.DeviceName = volumeModel.Name;
                                    storageProfile.DevicePath = null;
                                    storageProfile.ControllerType = partitionDetailModel.ControllerType;
                                    storageProfile.BusNumber = partitionDetailModel.BusNumber;
                                    storageProfile.Position = partitionDetailModel.Lun;
                                    storageProfile.ResourceType = ResourceType.Disk;
                                    storageProfile.Location = null;
                                    storageProfile.VMDiskPartitionId = Guid.Empty;
                                    returnMachineProfile.StorageProfiles.Add(storageProfile);
                                }
                                else
                                {
                                    // With a real partition, the name, device path and partition
                                    // id come from that partition, and Location from its first
                                    // child with the Location flag.
                                    storageProfile.Name = partitionDetailModel.DiskPartition.Name;
                                    storageProfile.Type = StorageType.Rdm;
                                    storageProfile.DeviceName = volumeModel.Name;
                                    storageProfile.DevicePath = partitionDetailModel.DiskPartition.DeviceFilePath;
                                    storageProfile.ControllerType = partitionDetailModel.ControllerType;
                                    storageProfile.BusNumber = partitionDetailModel.BusNumber;
                                    storageProfile.Position = partitionDetailModel.Lun;
                                    storageProfile.ResourceType = ResourceType.Disk;
                                    storageProfile.VMDiskPartitionId = partitionDetailModel.DiskPartition.Identifier;
                                    foreach (ZenvoNor.Model.DiskPartition diskPartitionModel in diskPartitionDao.Enumerate(partitionDetailModel.DiskPartition))
                                    {
                                        if ((diskPartitionModel.Type & DiskType.Location) == DiskType.Location)
                                        {
                                            storageProfile.Location = diskPartitionModel.Name;
                                            break;
                                        }
                                    }
                                    if (machine != null && volumeModel != null && storageProfile != null)
                                    {
                                        ReadSIOC(machine.Identifier, volumeModel.Identifier, storageProfile);
                                    }
                                    returnMachineProfile.StorageProfiles.Add(storageProfile);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SIOC設定値の読込(DroppingTheStopCooperation.pptx-1_7参照)
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="volumeId"></param>
        /// <param name="storageProfile"></param>
        internal void ReadSIOC(Guid machineId, Guid volumeId, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Copies the weight, limit and reservation recorded for the pair of machine and volume
            // onto the storage entry; when no relation is found, the entry is left unchanged.
            DiskVolumeRelation diskVolumeRelationDao = Session.GetDao<DiskVolumeRelation>();
            ZenvoNor.Model.DiskVolumeRelation relationModel = diskVolumeRelationDao.ReadMachineIdAndDiskVolumeId(machineId, volumeId);
            if (relationModel != null)
            {
                storageProfile.Weight = relationModel.Weight;
                storageProfile.Limit = relationModel.Limit;
                storageProfile.Reservation = relationModel.Reservation;
            }
        }

        /// <summary>
        /// DiskPartition詳細情報リストからDiskPartitionの物理パーティション詳細情報一致の物を返す
        /// </summary>
        /// <param name="diskPartition">DiskPartition</param>
        /// <param name="partitionList">DiskPartition詳細情報リスト</param>
        /// <returns>DiskPartition詳細情報</returns>
        private ZenvoNor.Model.DiskPartitionDetail GetContainDiskPartition(ZenvoNor.Model.DiskPartition diskPartition, List<ZenvoNor.Model.DiskPartitionDetail> partitionList)
        {
            // Returns the first detail whose partition Identifier equals the given partition's, or
            // null when none match; the index i always points at the current detail.
            int i = 0;
            foreach (ZenvoNor.Model.DiskPartitionDetail detailModel in partitionList)
            {
                if (diskPartition.Identifier == detailModel.DiskPartition.Identifier)
                {
                    return partitionList[i];
                }
                i++;
            }
            return null;
        }

        /// <summary>
        /// StorageProfileにRdmモードのデータを格納する
        /// </summary>
        /// <param name="volume">プールリソース-起動スクリプト-ボリューム構成情報</param>
        /// <param name="partition">プールリソース-起動スクリプト-ボリューム-区画情報</param>
        /// <param name="machine">仮想マシン情報</param>
        /// <param name="storageProfile">リソース情報 - ストレージ情報</param>
        private void GetStorageProfileForRdmLun(ZenvoNor.Model.DiskVolume volume, ZenvoNor.Model.DiskPartition partition, ZenvoNor.Model.Machine machine, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Resolves the RDM partition linked to a virtual machine's partition and the host
            // machine of that virtual machine, then passes both to the SQL lookup. When either is
            // missing, it logs the id it was working on and returns, leaving the storage entry
            // without RDM details.
            Machine machineDao = Session.GetDao<Machine>();
            DiskPartition partitionDao = Session.GetDao<DiskPartition>();

            ZenvoNor.Model.DiskPartition diskPartitionModel = null;
            // Only the first RDM partition enumerated for the VM partition is used; further ones
            // are ignored.
            foreach (ZenvoNor.Model.DiskPartition partitionModel in partitionDao.EnumerateRdmFromVmPartition(partition))
            {
                diskPartitionModel = partitionModel;
                break;
            }
            if (diskPartitionModel == null)
            {
                LogWriter.Information(Utility.GetMethodName(), String.Format("partition is [{0}]", partition.Identifier));
                LogWriter.IsNull(Utility.GetMethodName(), "diskPartitionModel");
                return;
            }

            // The lookup is keyed on the host returned by GetVMServer, not on the virtual machine
            // passed in.
            ZenvoNor.Model.Machine vmServerModel = machineDao.GetVMServer(machine);
            if (vmServerModel == null)
            {
                LogWriter.Information(Utility.GetMethodName(), String.Format("machine is [{0}]", machine.Identifier));
                LogWriter.IsNull(Utility.GetMethodName(), "GetVMServer");
                return;
            }

            SetStorageProfileForRdmLun(vmServerModel, diskPartitionModel, storageProfile);
        }

        /// <summary>
        /// ストレージリソース情報に結果を格納する
        /// </summary>
        /// <param name="machine">仮想マシン-物理サーバ情報</param>
        /// <param name="diskPartition">プールリソース-起動スクリプト-ボリューム構成情報</param>
        /// <param name="storageProfile">リソース情報 - ストレージ情報</param>
        private void SetStorageProfileForRdmLun(ZenvoNor.Model.Machine machine, ZenvoNor.Model.DiskPartition diskPartition, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Queries the RDM LUN list of the given host for one disk partition, filtered by a bit
            // of Type. A right outer join to the storage LUN list matches on machine and UniqueId
            // and adds the disk volume name, keeping every RDM row even without a match, in which
            // case DiskVolumeName is null.
            SqlCommand cmd = Utility.CreateQuery(Session);

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("WITH RdmLunList AS ");
            sb.AppendFormat("(SELECT DiskPartitionId, MachineId, PartitionName, UniqueId, Size, VmsVolumeName FROM VIEW_RdmLunListInVmServer ");
            sb.AppendFormat("WHERE MachineId = @MachineId ");
            sb.AppendFormat("AND (Type & POWER(2, 9)) > 0 ");   // Lun
            sb.AppendFormat("AND DiskPartitionId = @DiskPartitionId ");
            sb.AppendFormat(") ");
            sb.AppendFormat("SELECT DISTINCT ");
            // RdmLunListInfo.* expands to the six CTE columns in their declared order, followed by
            // DiskVolumeName. LunListColumn relies on exactly this order, so any change to either
            // select list must be mirrored there.
            sb.AppendFormat("RdmLunListInfo.*, StorageLunList.DiskVolumeName ");
            sb.AppendFormat("FROM ");
            sb.AppendFormat("VIEW_StorageLunList AS StorageLunList RIGHT OUTER JOIN ");
            sb.AppendFormat("RdmLunList AS RdmLunListInfo ON StorageLunList.MachineId = RdmLunListInfo.MachineId AND ");
            sb.AppendFormat("StorageLunList.UniqueId = RdmLunListInfo.UniqueId");
            cmd.CommandText = sb.ToString();
            // Both ids are passed as parameters rather than formatted into the SQL text.
            cmd.Parameters.AddWithValue("@MachineId", machine.Identifier);
            cmd.Parameters.AddWithValue("@DiskPartitionId", diskPartition.Identifier);

            using (SqlDataReader r = Utility.ExecuteReader(cmd))
            {
                // Each row overwrites the fields it has values for, so with several rows the last
                // row's values remain, while a column that is null in a later row keeps the value
                // from an earlier row.
                while (r.Read())
                {
                    if (!r.IsDBNull((int)LunListColumn.DiskPartitionId))
                    {
                        storageProfile.DiskPartitionId = r.GetGuid((int)LunListColumn.DiskPartitionId);
                    }
                    if (!r.IsDBNull((int)LunListColumn.VmsVolumeName))
                    {
                        storageProfile.DeviceName = r.GetString((int)LunListColumn.VmsVolumeName);
                    }
                    if (!r.IsDBNull((int)LunListColumn.DiskVolumeName))
                    {
                        // Location combines the name with Size divided by 1024 in integer
                        // arithmetic and labelled GB; for example, "X" with Size 20500 gives
                        // "X(20GB)".
                        storageProfile.Location = String.Format("{0}({1}GB)", r.GetString((int)LunListColumn.DiskVolumeName), r.GetInt32((int)LunListColumn.Size) / 1024);
                        storageProfile.PhysicalName = r.GetString((int)LunListColumn.DiskVolumeName);
                    }
                    else
                    {
                        // Without a matching storage LUN, the RDM partition name is used for both
                        // Location and PhysicalName.
                        storageProfile.Location = String.Format("{0}({1}GB)", r.GetString((int)LunListColumn.PartitionName), r.GetInt32((int)LunListColumn.Size) / 1024);
                        storageProfile.PhysicalName = r.GetString((int)LunListColumn.PartitionName);
                    }
                    if (!r.IsDBNull((int)LunListColumn.UniqueId))
                    {
                        storageProfile.UniqueId = r.GetString((int)LunListColumn.UniqueId);
                    }
                }
            }
        }

        /// <summary>
        /// LunList検索結果テーブル列値の列挙型
        /// </summary>
        private enum LunListColumn : int
        {
            /// <summary>
            /// DiskPartitionId
            /// </summary>
            DiskPartitionId,

            /// <summary>
            /// MachineId
            /// </summary>
            MachineId,

            /// <summary>
            /// PartitionName
            /// </summary>
            PartitionName,

            /// <summary>
            /// UniqueId
            /// </summary>
            UniqueId,

            /// <summary>
            /// Size
            /// </summary>
            Size,

            /// <summary>
            /// VmsVolumeName
            /// </summary>
            VmsVolumeName,

            /// <summary>
            /// DiskVolumeName
            /// </summary>
            DiskVolumeName
        }

        #endregion

        #endregion
    }
}
