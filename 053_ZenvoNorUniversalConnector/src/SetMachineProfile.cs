/*
 * Assigns a machine profile to a host or a server group inside one database transaction and logs
 * the update afterwards. ValidateParameter checks the id, the type and that the profile and its
 * network and storage lists exist, and InvokeImpl then runs the host path or the group path. Each
 * path first checks that every named storage file is on a datastore reachable from a connectable
 * VM server. It then deletes the target's unnamed profile or detaches its named one, creates a new
 * profile or reuses a named one, connects it and commits. The two CheckExistFileName overloads do
 * the file check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal class SetMachineProfile : OperationContract<object>
    {
        private ElementType targetType;
        private Guid targetId = Guid.Empty;
        private Model.MachineProfile targetMachineProfile;

        protected override UserAccountType Authority => UserAccountType.Administrators;

        protected override bool CheckRolePermission => true;

        protected override List<Guid> TargetResourceIdList => new List<Guid>() { targetId };

        protected override ElementType TargetResourceType => targetType;

        protected override bool UseEvent => true;

        public SetMachineProfile(ElementType targetType, Guid targetId, Model.MachineProfile targetMachineProfile)
        {
            this.targetId = targetId;
            this.targetType = targetType;
            this.targetMachineProfile = targetMachineProfile;
        }

        protected override void ValidateParameter()
        {
            // The checks run in the order id, type, profile, and the first one that fails throws
            // ArgumentException naming that value.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetId"));
            }
            else if (targetType != ElementType.ServerDefinition && targetType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
            }
            else if (targetMachineProfile == null || targetMachineProfile.NetworkProfiles == null || targetMachineProfile.StorageProfiles == null)
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetMachineProfile"));
        }

        protected override object InvokeImpl()
        {
            switch (targetType)
            {
                case ElementType.ServerDefinition:
                    SetMachineProfileByHost(targetId, targetMachineProfile);
                    break;
                case ElementType.ServerGroup:
                    SetMachineProfileByServerGroupId(targetId, targetMachineProfile);
                    break;
                default:
                    // Only a type other than host or group returns an object, an empty
                    // MachineProfile; both paths lead to null.
                    return new Model.MachineProfile();
            }

            return null;
        }

        /// <summary>
        /// The log is written after the using block, so it appears only when every step up to and
        /// including Commit finished without throwing.
        /// </summary>
        private void SetMachineProfileByHost(Guid targetId, Model.MachineProfile machineProfile)
        {
            string targetName = string.Empty;
            using (var session = Cmdb.Default.GetTransaction())
            {
                var dao = session.GetDao<MachineProfile>();
                var host = session.GetDao<ServerDefinition>().Read(targetId);
                if (host == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Host"));
                }
                targetName = host.HostName;

                // Storage files are checked before the old profile is touched, so a missing file
                // throws before any delete or disconnect. Entries with a blank Name are skipped
                // here, and CheckExistFileName also skips a blank Location.
                foreach (var storageProfile in machineProfile.StorageProfiles.Where(p => !string.IsNullOrWhiteSpace(p.Name)))
                {
                    CheckExistFileName(session, host, storageProfile.Location, storageProfile.Name);
                }

                var machineProfile2 = dao.GetMachineProfile(host, null);
                // An unnamed stored profile has all of the host's profile records deleted. A named
                // one only loses its link to the host.
                if (machineProfile2 != null && machineProfile2.ComputerSystemProfile.NamedFlag == false)
                {
                    // ホストに紐づく無名のプロファイルを削除する
                    dao.Delete(host);
                }
                else if (machineProfile2 != null && machineProfile2.ComputerSystemProfile.NamedFlag == true)
                {
                    // 名前付きプロファイルの割り当て情報を削除する
                    session.GetDao<ComputerSystemProfile>().Disconnect(host, machineProfile2.ComputerSystemProfile);
                }

                Model.MachineProfile targetMachine = null;

                if (machineProfile.ComputerSystemProfile.NamedFlag == false)
                {
                    // The generated profile gets source Host and the host name, and its custom
                    // properties are marked ExportProperty before Create.
                    targetMachine = ProfileUtility.GenerateTargetMachineProfile(machineProfile, ProfileSource.Host, host.HostName);
                    if (targetMachine != null)
                    {
                        if (targetMachine.CustomSettingProfile != null)
                        {
                            CustomPropertyUtility.SetCustomPropertyType(targetMachine.CustomSettingProfile.Properties, CustomPropertyType.ExportProperty);
                        }
                        dao.Create(targetMachine);
                    }
                }
                else
                {
                    // For a named request, the profile must exist under its identifier. Otherwise
                    // ArgumentException is thrown and the earlier delete or disconnect is not
                    // committed.
                    var machine = dao.Find(machineProfile.Identifier);
                    if (machine == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "MachineProfile"));
                    }
                    targetMachine = machine;
                }
                if (targetMachine != null)
                {
                    // The link is made through the ComputerSystemProfile part of the new or reused
                    // profile.
                    session.GetDao<ComputerSystemProfile>().Connect(host, targetMachine.ComputerSystemProfile);
                }

                session.Commit();
            }

            InformationLog(EventHistoryLevel.Normal, ActionLog
                .GetMessageWithTarget(EventData.EventHistory, Resource.TargetMachineProfileTab, targetName, Resource.ActionUpdate));
        }

        /// <summary>
        /// Group path, with the same steps as the host path. The group is the target, and the file
        /// check runs over the group's VM servers with host id Guid.Empty.
        /// </summary>
        private void SetMachineProfileByServerGroupId(Guid targetId, Model.MachineProfile machineProfile)
        {
            string TargetName = string.Empty;
            using (var session = Cmdb.Default.GetTransaction())
            {
                var dao = session.GetDao<MachineProfile>();
                var group = session.GetDao<ServerGroup>().Read(targetId);
                // Only Vm and VmGroup groups (this version's VM model) and general groups (whose
                // models the shell's and the console's group settings send) are accepted. Any other
                // type gets the same not-found message as a missing group.
                if (group == null || (group.Type != ServerGroupType.Vm && group.Type != ServerGroupType.VmGroup && group.Type != ServerGroupType.General))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ServerGroup"));
                }
                TargetName = group.Name;

                foreach (var storageProfile in machineProfile.StorageProfiles.Where(p => !string.IsNullOrWhiteSpace(p.Name)))
                {
                    CheckExistFileName(session, Guid.Empty, group, storageProfile.Location, storageProfile.Name);
                }

                var machineProfile2 = dao.GetMachineProfile(group);
                if (machineProfile2 != null && machineProfile2.ComputerSystemProfile.NamedFlag == false)
                {
                    // サーバグループに紐づく無名のプロファイルを削除する
                    dao.Delete(group);
                }
                else if (machineProfile2 != null && machineProfile2.ComputerSystemProfile.NamedFlag == true)
                {
                    // 名前付きプロファイルの割り当て情報を削除する
                    session.GetDao<ComputerSystemProfile>().Disconnect(group, machineProfile2.ComputerSystemProfile);
                }

                Model.MachineProfile targetMachineProfile = null;

                if (machineProfile.ComputerSystemProfile.NamedFlag == false)
                {
                    ProfileSource profileType;

                    // A VM model's profile gets this version's Model source and a general group's
                    // the Group source, as the console and the shell tag their parts (another
                    // version's ServerGroupVm and ServerGroup).
                    if (group.Type == ServerGroupType.Vm)
                    {
                        // Example: a Vm group gets Model, while VmGroup and General groups get
                        // Group.
                        profileType = ProfileSource.Model;
                    }
                    else
                    {
                        profileType = ProfileSource.Group;
                    }

                    targetMachineProfile = ProfileUtility.GenerateTargetMachineProfile(machineProfile, profileType, group.Name);
                    if (targetMachineProfile != null)
                    {
                        if (targetMachineProfile.CustomSettingProfile != null)
                        {
                            CustomPropertyUtility.SetCustomPropertyType(targetMachineProfile.CustomSettingProfile.Properties, CustomPropertyType.ExportProperty);
                        }
                        dao.Create(targetMachineProfile);
                    }
                }
                else
                {
                    var machine = dao.Find(machineProfile.Identifier);
                    if (machine == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "MachineProfile"));
                    }
                    targetMachineProfile = machine;
                }
                if (targetMachineProfile != null)
                {
                    session.GetDao<ComputerSystemProfile>().Connect(group, targetMachineProfile.ComputerSystemProfile);
                }
                session.Commit();
            }

            InformationLog(EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(EventData.EventHistory
                , Resource.TargetMachineProfileTab, TargetName , Resource.ActionUpdate));
        }

        /// <summary>
        /// A host whose OwnerGroupId is Guid.Empty passes a null group, and the overload below
        /// then passes Guid.Empty as the group id.
        /// </summary>
        private void CheckExistFileName(ConfigurationManagement.Transaction session, Model.ServerDefinition host, string datastoreName, string filePath)
        {
            // The group is read only when the host has an owner.
            var groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            var group = host.OwnerGroupId != Guid.Empty ? groupDao.Read(host.OwnerGroupId) : null;
            CheckExistFileName(session, host.Identifier, group, datastoreName, filePath);
        }

        /// <summary>
        /// Returns quietly once one listed VM server has a partition named datastoreName that holds
        /// filePath as a file. Otherwise it throws, which includes the cases where no server is
        /// listed or none can be connected.
        /// </summary>
        private void CheckExistFileName(ConfigurationManagement.Transaction session, Guid hostId, Model.ServerGroup group, string datastoreName, string filePath)
        {
            // A blank datastore name means there is nothing to check.
            if (string.IsNullOrWhiteSpace(datastoreName)) return;

            var managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            var diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();

            var machines = MachineUtility.EnumerateVMServerByGroupInfo(session, hostId, group != null ? group.Identifier : Guid.Empty, Guid.Empty);
            foreach (var machine in machines)
            {
                var manager = managerDao.Find(machine);
                // Servers for which IsConnectable is false are skipped instead of failing the
                // check.
                if (!MachineUtility.IsConnectable(manager, machine))
                    continue;
                var partitions = diskPartitionDao.Enumerate(machine);
                // The name match ignores case, so "ds1" matches a partition named "DS1".
                var partition = partitions.FirstOrDefault(d => string.Compare(d.Name, datastoreName, true) == 0);
                if (partition != null && StorageUtility.GetDatastoreFile(manager, partition, filePath, DatastoreFileType.File) != null)
                {
                    return;
                }
            }
            // Reached only when no server had the file; the message names both the datastore and
            // the path.
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageFileNotFound, datastoreName, filePath));
        }
    }
}
