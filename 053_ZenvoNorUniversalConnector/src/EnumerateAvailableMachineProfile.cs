/*
 * Lists the machine profiles a group user may choose for a group. The group must exist and be of
 * Tenant, Category or General type. Two passes over the group's profile settings build the result.
 * The first takes profiles whose server group sits directly under this group and whose computer
 * system profile comes from server model info, and records their source names. The second adds
 * named profiles with no server group, unless their profile name is one of those recorded source
 * names. First-pass profiles come first in the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    [SuppressMessage("Microsoft.Usage", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "Instanciated in reflection.")]
    internal class EnumerateAvailableMachineProfile : OperationContract<IEnumerable<MachineProfile>>
    {
        #region OperationContract abstract implementation

        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupUser; }
        }

        #endregion


        #region Private

        /// <summary>
        /// The group whose profile settings are listed; only its direct child groups count in the
        /// first pass.
        /// </summary>
        private Guid groupId = Guid.Empty;

        #endregion


        #region Constructor

        public EnumerateAvailableMachineProfile(Guid groupId)
        {
            this.groupId = groupId;
        }

        #endregion


        #region OperationContract abstract extender
        protected override IEnumerable<MachineProfile> InvokeImpl()
        {
            List<MachineProfile> machineProfileList = new List<MachineProfile>();

            using (Transaction myscope = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup groupDao = myscope.GetDao<Dao.ServerGroup>();
                Dao.MachineProfile machineProfileDao = myscope.GetDao<Dao.MachineProfile>();
                Dao.MachineProfileSetting machineProfileSettingDao = myscope.GetDao<Dao.MachineProfileSetting>();

                ServerGroup group = groupDao.Read(this.groupId);

                // Group is not exist
                if (group == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                              Resource.ArgumentExceptionMessageGroupNotFound));
                }

                // specified other type (this version's tenant is a category; its groups are general groups)
                if (group.Type != ServerGroupType.Tenant && group.Type != ServerGroupType.Category && group.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                              Resource.ArgumentExceptionMessage, "Type of specified group"));
                }

                List<string> imageNameList = new List<string>();
                // Copied into a list because the settings are walked twice.
                List<MachineProfileSetting> settingList = new List<MachineProfileSetting>(machineProfileSettingDao.EnumerateProfileInTenantGroup(group));
                foreach (MachineProfileSetting profileSetting in settingList)
                {
                    // A setting counts only if its server group is set, has a non-empty id and has
                    // this group as direct parent, and its source is ServerModelInfo.
                    if (profileSetting.ServerGroup != null &&
                        profileSetting.ServerGroup.Identifier != System.Guid.Empty &&
                        profileSetting.ServerGroup.ParentGroupId == group.Identifier &&
                        profileSetting.MachineProfile.ComputerSystemProfile.Source == ProfileSource.ServerModelInfo)
                    {
                        machineProfileList.Add(profileSetting.MachineProfile);
                        // Source names from the first pass hide named profiles of the same name:
                        // if one has SourceName "std-small", a named unbound profile called
                        // "std-small" is not added in the second pass.
                        imageNameList.Add(profileSetting.MachineProfile.ComputerSystemProfile.SourceName);
                    }
                }
                foreach (MachineProfileSetting profileSetting in settingList)
                {
                    if (profileSetting.MachineProfile.ComputerSystemProfile.NamedFlag &&
                        profileSetting.ServerGroup == null &&
                        !imageNameList.Contains(profileSetting.MachineProfile.ProfileName))
                    {
                        machineProfileList.Add(profileSetting.MachineProfile);
                    }
                }
            }
            // Empty when no setting passes either filter; a missing group or a wrong type throws
            // instead.
            return machineProfileList;
        }

        #endregion
    }
}
