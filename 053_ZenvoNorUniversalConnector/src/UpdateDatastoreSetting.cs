/*
 * Writes a list of datastore settings for one host definition or server group into the CMDB.
 * InvokeImpl runs under a process-wide lock on the UniversalConnectorServer type and a resource
 * reservation on the target. It reads the target to find its ProfileSource, loads that target's
 * existing settings into dsSettingList keyed by name, then creates or updates one record for each
 * incoming setting whose Source matches. The transaction commits only after every setting is
 * written. The reservation is released in finally, and an event naming the host or group is logged
 * after the lock is left.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Datastore setting update operation class.
    /// </summary>
    /// <special_notice>
    /// </special_notice>
    internal class UpdateDatastoreSetting : OperationContract<object>
    {
        private const string datastoreSettingsParamKey = "datastoreSetting";
        private const string targetIdParamKey = "targetId";
        /// <summary>
        /// Set by the constructor and returned as the single entry of TargetResourceIdList, even
        /// when the caller passed Guid.Empty.
        /// </summary>
        private Guid targetResourceId = Guid.Empty;
        private ElementType targetType;
        /// <summary>
        /// Built by GetDatastoreSettingList during InvokeImpl. While it is null,
        /// GetUpdateTargetDatastoreSetting finds no existing record, so every setting would be
        /// created.
        /// </summary>
        private Dictionary<string, DatastoreSetting> dsSettingList;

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
            get
            {
                return "datastorepropertysetting";
            }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid> { this.targetResourceId }; ;
            }
        }

        protected override ElementType TargetResourceType
        {
            get
            {
                return targetType;
            }
        }

        protected override bool UseEvent
        {
            get { return true; }
        }

        public UpdateDatastoreSetting(ElementType type, Guid targetId, List<DatastoreSetting> datastoreSettings)
        {
            this.targetType = type;
            ParameterList[datastoreSettingsParamKey] = datastoreSettings;
            // The chained assignment stores the same ID both in the field used by
            // TargetResourceIdList and in the parameter list read by InvokeImpl.
            ParameterList[targetIdParamKey] = this.targetResourceId = targetId;
        }

        /// <summary>
        /// Validate the parameters.
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base checks run first; after them only ServerDefinition and ServerGroup pass,
            // matching the two branches in InvokeImpl.
            base.ValidateParameter();
            if (targetType != ElementType.ServerDefinition && targetType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(
                       Culture, Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        protected override object InvokeImpl()
        {
            List<DatastoreSetting> updateSettings = ParameterList[datastoreSettingsParamKey] as List<DatastoreSetting>;
            Guid targetId = (Guid)ParameterList[targetIdParamKey];
            
            // Lock the update target resource.
            ZenvoNor.Model.Reservation[] locks = null;
            // Filled in only once the target is found, and read only by the event log after a
            // successful commit.
            string hostOrGroupName = "";

            // Locking on the type object serializes this block with any other code in the process
            // that locks on UniversalConnectorServer.
            lock (typeof(UniversalConnectorServer))
            {
                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.DatastoreSetting dao = transaction.GetDao<ConfigurationManagement.Dao.DatastoreSetting>();
                        ConfigurationManagement.Dao.ServerGroup groupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                        ConfigurationManagement.Dao.ServerDefinition hostDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        // This local shadows the field of the same name. The field is read as
                        // this.targetType, and the local holds the ProfileSource. Every branch
                        // that does not throw overwrites the zero value.
                        ProfileSource targetType = 0;


                        //check target is existed and prepare to update.
                        if (this.targetType == ElementType.ServerGroup)
                        {
                            ServerGroup group = groupDao.Read(targetId);
                            if (group == null)
                            {
                                throw new ArgumentException(string.Format(
                                            Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                            }

                            // Lock Resource
                            locks = LockResource(group.Identifier);

                            targetId = group.Identifier;
                            hostOrGroupName = group.Name;
                            // Only these groups map to a ProfileSource, and any other group type
                            // is rejected.
                            // this version's general group (Group) and its models (Model), as the shell and the console send their
                            // settings and StorageUtility.EnumerateDatastoreSettingByGroupId reads them
                            if (group.Type == ServerGroupType.General)
                            {
                                targetType = ProfileSource.Group;
                            }
                            else if (ZenvoNor.Utility.IsModel(group.Type))
                            {
                                targetType = ProfileSource.Model;
                            }
                            else if (group.Type == ServerGroupType.Physical)
                            {
                                targetType = ProfileSource.Physical;
                            }
                            else if (group.Type == ServerGroupType.Virtual)
                            {
                                targetType = ProfileSource.Virtual;
                            }
                            else
                            {
                                // This throw happens after LockResource, so the finally block
                                // still releases the reservation taken for the group.
                                throw new ArgumentException(string.Format(
                                            Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, group.Name));
                            }

                            //Gets DatastoreSettingList.
                            GetDatastoreSettingList(transaction, group);
                        }
                        else
                        {
                            // Reached only for ServerDefinition, because ValidateParameter rejects
                            // every other type besides ServerGroup.
                            ServerDefinition host = hostDao.Read(targetId);
                            if (host == null)
                            {
                                throw new ArgumentException(string.Format(
                                        Culture, Resource.ArgumentExceptionMessageHostNotFound));
                            }

                            // Lock Resource
                            locks = LockResource(host.Identifier);

                            targetId = host.Identifier;
                            hostOrGroupName = host.HostName;
                            targetType = ProfileSource.Host;

                            //Gets DatastoreSettingList.
                            GetDatastoreSettingList(transaction, host);
                        }

                        // Settings from other sources are skipped silently. For a General group
                        // the local is ProfileSource.Group, so an incoming setting with Source
                        // Host is not written.
                        foreach (DatastoreSetting setting in updateSettings)
                        {
                            if (setting.Source != targetType)
                            {
                                continue;
                            }

                            // An existing record is reused only when both its name and its Source
                            // match; otherwise a new record is built and later created.
                            DatastoreSetting updateTargetSetting = GetUpdateTargetDatastoreSetting(setting.Name, targetType);
                            if (updateTargetSetting == null)
                            {
                                updateTargetSetting = new DatastoreSetting();
                            }
                            // Every field is copied from the input, but Source and TargetId are
                            // forced to the resolved target, so the written record always belongs
                            // to the locked host or group.
                            updateTargetSetting.Name = setting.Name;
                            updateTargetSetting.Priority = setting.Priority;
                            updateTargetSetting.Source = targetType;
                            updateTargetSetting.DiskPartition = setting.DiskPartition;
                            updateTargetSetting.Description = setting.Description;
                            updateTargetSetting.CandidateFlag = setting.CandidateFlag;
                            updateTargetSetting.TargetId = targetId;

                            // A new record still has Guid.Empty as its Identifier and is created,
                            // while a loaded record is updated. Existing settings missing from the
                            // input are left as they are.
                            if (updateTargetSetting.Identifier == Guid.Empty)
                            {
                                dao.Create(updateTargetSetting);
                            }
                            else
                            {
                                dao.Update(updateTargetSetting);
                            }
                        }

                        // An exception anywhere above skips this commit, so no partial set of
                        // settings is committed.
                        transaction.Commit();
                    }
                }
                finally
                {
                    // If the target was not found, the exception is thrown before LockResource
                    // runs, and locks is still null when it is passed here.
                    UnlockResource(locks);
                }
            }

            // Logged only after the commit and after leaving the lock, so a failed update writes
            // no event.
            InformationLog(EventHistoryLevel.Important, 
                ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetDatastoreSettingTab, 
                hostOrGroupName, Resource.ActionUpdate));
            return null;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two of the group's settings share a name, and
        /// ArgumentNullException for a null name. That failure aborts the whole update.
        /// </summary>
        private void GetDatastoreSettingList(Transaction session, ServerGroup group)
        {
            ConfigurationManagement.Dao.DatastoreSetting dao = session.GetDao<ConfigurationManagement.Dao.DatastoreSetting>();
            dsSettingList = new Dictionary<string, DatastoreSetting>();

            foreach (DatastoreSetting dataStore in dao.Enumerate(group))
            {
                dsSettingList.Add(dataStore.Name, dataStore);
            }
        }

        /// <summary>
        /// Same as the group overload, but enumerates the settings stored for a host definition.
        /// </summary>
        private void GetDatastoreSettingList(Transaction session, ServerDefinition host)
        {
            ConfigurationManagement.Dao.DatastoreSetting dao = session.GetDao<ConfigurationManagement.Dao.DatastoreSetting>();
            dsSettingList = new Dictionary<string, DatastoreSetting>();

            foreach (DatastoreSetting dataStore in dao.Enumerate(host))
            {
                dsSettingList.Add(dataStore.Name, dataStore);
            }
        }

        /// <summary>
        /// Returns the loaded setting only if the list exists, holds the name and has a matching
        /// Source. For example, a stored "DS1" with Source Model is not returned for a Group
        /// lookup, so a new record is created instead.
        /// </summary>
        private DatastoreSetting GetUpdateTargetDatastoreSetting(string updateDatastoreName, ProfileSource profileSource)
        {
            if (dsSettingList == null)
            {
                return null;
            }

            if (!dsSettingList.ContainsKey(updateDatastoreName))
            {
                return null;
            }

            if (dsSettingList[updateDatastoreName].Source != profileSource)
            {
                return null;
            }

            return dsSettingList[updateDatastoreName];
        }
    }
}
