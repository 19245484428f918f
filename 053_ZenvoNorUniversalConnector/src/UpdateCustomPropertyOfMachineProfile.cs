/*
 * Writes a custom property list onto a machine profile or a software entry instead of the CMDB
 * custom property table. ValidateParameter keeps only the base class's first-entry target
 * extraction, clear-all shortcut and name check, without the target-id or existence checks.
 * InvokeImpl routes by target type. Machine profile types go to a named machine profile when one
 * is found by the id; otherwise they go to a group or server definition profile written back
 * through SetMachineProfile. Scenarios go to the software detail updated through
 * UniversalConnectorServer, while Software and other types do nothing. Unlike the base, this
 * InvokeImpl writes no event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using MachineProfileDao = ZenvoNor.ConfigurationManagement.Dao.MachineProfile;
using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシンプロファイルのカスタムプロパティを更新するサービスオペレーションクラス
    /// </summary>
    internal class UpdateCustomPropertyOfMachineProfile : UpdateCustomProperty
    {
        /// <summary>Gets the Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>Gets the operate name.</summary>
        protected override string Name
        {
            // Same operation name that UpdateCustomPropertyOfMachine reports.
            get { return "UpdateCustomProperty"; }
        }

        /// <summary>
        /// Initializes a new instance of the UpdateCustomPropertyOfMachineProfile class.
        /// </summary>
        /// <param name="customPropertyList">the customPropertyList</param>
        public UpdateCustomPropertyOfMachineProfile(List<CustomProperty> customPropertyList)
            : base(customPropertyList)
        {
        }

        /// <summary>Validates the parameter.</summary>
        protected override void ValidateParameter()
        {
            if (this.customPropertyList == null || this.customPropertyList.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "customPropertyList"));
            }

            // Only the first entry's TargetId is used. Later entries are not compared with it,
            // unlike the base validation.
            this.targetId = this.customPropertyList[0].TargetId;

            this.targetType = this.customPropertyList[0].TargetType;

            // Same clear-all shortcut as the base: one all-null entry skips the name check, and
            // each update path below then ends with no custom properties on its target.
            if (this.customPropertyList.Count == 1 && this.customPropertyList[0].Name == null && this.customPropertyList[0].Value == null)
            {
                return;
            }

            //必須チェック
            CustomPropertyUtility.CheckNameRegulation(this.customPropertyList);
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// A System.Object.
        /// </returns>
        ///
        protected override object InvokeImpl()
        {
            // There is no default case, so types other than the four listed reach the final return
            // null and are ignored, as Software is explicitly.
            switch (this.targetType)
            {
                case ElementType.MachineProfile:
                case ElementType.MachineProfileSetting:
                    this.UpdateMachineProfile();
                    break;
                case ElementType.Scenario:
                    this.UpdateTemplate();
                    break;
                case ElementType.Software:
                    return null;
            }

            return null;
        }

        /// <summary>
        /// マシンプロファイルの更新
        /// </summary>
        private void UpdateMachineProfile()
        {
            MachineProfile mp = null;
            ServerGroup sg = null;
            ServerDefinition sd = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                MachineProfileDao mpDao = transaction.GetDao<MachineProfileDao>();
                ServerGroupDao sgDao = transaction.GetDao<ServerGroupDao>();
                ServerDefinitionDao sdDao = transaction.GetDao<ServerDefinitionDao>();

                // The same targetId is tried as a machine profile, a server group and a server
                // definition in one transaction; which read succeeds decides the path taken.
                mp = mpDao.Find(this.targetId); // 個別マシンプロファイルの取得
                sg = sgDao.Read(this.targetId); // マシンプロファイルグループの取得
                sd = sdDao.Read(this.targetId); // マシンプロファイル定義の取得
            }

            // A named machine profile wins. The group and definition results matter only when Find
            // returned null, and UpdateMachineProfile(sg, sd) then prefers the group.
            if (mp != null)
            {
                this.UpdateNamedMachineProfile(mp);
            }
            else
            {
                UpdateMachineProfile(sg, sd);
            }
        }

        /// <summary>
        /// 個別マシンプロファイルの更新
        /// </summary>
        /// <param name="machineProfile">個別マシンプロファイル</param>
        private void UpdateNamedMachineProfile(MachineProfile machineProfile)
        {
            if (machineProfile == null)
            {
                throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageTargetNotFound));
            }

            if (machineProfile.CustomSettingProfile != null)
            {
                // Existing properties are cleared rather than merged, so the profile ends with
                // exactly the list's entries before the first all-null one.
                machineProfile.CustomSettingProfile.Properties.Clear();
            }

            foreach (var customProperty in this.customPropertyList)
            {
                if (customProperty.Name == null && customProperty.Value == null)
                {
                    break;
                }

                // The custom setting profile is created only when there is an entry to add. An
                // empty or clear-all list on a profile without one leaves it null.
                if (machineProfile.CustomSettingProfile == null)
                {
                    machineProfile.CustomSettingProfile = new CustomSettingProfile();
                }

                machineProfile.CustomSettingProfile.Properties.Add(customProperty);
            }

            //// MachineProfile更新
            var updateMachineProfileOperation = new UpdateNamedMachineProfile(machineProfile);
            // The change is stored by invoking the nested UpdateNamedMachineProfile operation
            // directly.
            updateMachineProfileOperation.Invoke();
        }

        /// <summary>
        /// マシンプロファイルの更新
        /// </summary>
        /// <param name="serverGroup">サーバグループ</param>
        /// <param name="serverDefinition">サーバ定義</param>
        private void UpdateMachineProfile(ServerGroup serverGroup, ServerDefinition serverDefinition)
        {
            // Reached when the id matched no named profile, group or definition, because all three
            // reads came back null.
            if (serverGroup == null && serverDefinition == null)
            {
                throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageTargetNotFound));
            }

            ElementType targetType;
            Guid targetId = Guid.Empty;
            ProfileSource source;
            // Stays null if the DAO finds no profile for the group or host; a new empty profile is
            // made below so the custom settings can still be written.
            MachineProfile machineProfile = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var mpDao = transaction.GetDao<MachineProfileDao>();

                if (serverGroup != null)
                {
                    targetType = ElementType.ServerGroup;

                    targetId = serverGroup.Identifier;

                    // Cloud server groups record a different profile source than ordinary server
                    // groups.
                    // this version's sources, as SetMachineProfile takes them: a VM model's Model, a group's Group
                    source = serverGroup.Type == ServerGroupType.Cloud ? ProfileSource.ServerGroupForCloud : serverGroup.Type == ServerGroupType.Vm ? ProfileSource.Model : ProfileSource.Group;
                    // read as GetMachineProfile reads this version's groups and models (with what they inherit)
                    machineProfile = mpDao.GetMachineProfile(serverGroup);
                }
                else
                {
                    targetType = ElementType.ServerDefinition;

                    targetId = serverDefinition.Identifier;

                    source = ProfileSource.Host;
                    machineProfile = mpDao.GetMachineProfileByServerDefinition(serverDefinition);
                }
            }

            if (machineProfile == null)
            {
                machineProfile = new MachineProfile();
            }

            if (machineProfile.CustomSettingProfile != null)
            {
                machineProfile.CustomSettingProfile.Properties.Clear();
            }

            foreach (var customProperty in this.customPropertyList)
            {
                // An all-null entry is a control marker, and in every case entries after it are
                // ignored. A Construction value of Delete drops the whole custom setting profile,
                // Add makes sure an empty one exists, and any other value or no value only stops
                // the loop. Example: entry A followed by a marker with Construction=Delete leaves
                // no CustomSettingProfile, even though A was added first.
                if (customProperty.Name == null && customProperty.Value == null)
                {
                    if (customProperty.ExtendedParameters != null && customProperty.ExtendedParameters.ContainsKey("Construction"))
                    {
                        if (customProperty.ExtendedParameters["Construction"] == "Delete")
                        {
                            machineProfile.CustomSettingProfile = null;
                            break;
                        }
                        else if (customProperty.ExtendedParameters["Construction"] == "Add")
                        {
                            if (machineProfile.CustomSettingProfile == null)
                            {
                                machineProfile.CustomSettingProfile = new CustomSettingProfile();
                            }

                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                if (machineProfile.CustomSettingProfile == null)
                {
                    machineProfile.CustomSettingProfile = new CustomSettingProfile();
                }

                machineProfile.CustomSettingProfile.Properties.Add(customProperty);
            }

            // Any profile passed on, including a freshly made one, carries a non-null
            // ComputerSystemProfile.
            if (machineProfile.ComputerSystemProfile == null)
            {
                machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
            }

            // Source is set only when a custom setting profile survives. After a Delete marker it
            // is null and no source is recorded.
            if (machineProfile.CustomSettingProfile != null)
            {
                machineProfile.CustomSettingProfile.Source = source;
            }

            //// MachineProfile更新
            var setMachineProfileOperation = new SetMachineProfile(targetType, targetId, machineProfile);
            // The local targetType and targetId shadow the fields. The group or host type and id
            // chosen above are passed, not the machine profile type the operation was called with.
            setMachineProfileOperation.Invoke();
        }

        /// <summary>
        /// スクリプトの更新
        /// </summary>
        private void UpdateTemplate()
        {
            Model.Scenario scenario = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var scenarioDao = transaction.GetDao<ScenarioDao>();
                // Read by the scenario id, and the same identifier is then used as the software
                // id.
                scenario = scenarioDao.Read(this.targetId);
            }

            if (scenario == null)
            {
                throw new ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageTargetNotFound));
            }

            var uc = new UniversalConnectorServer();
            // The software detail comes from a new UniversalConnectorServer instance, and the same
            // instance writes it back below.
            var software = uc.GetSoftwareDetailBySoftwareId(scenario.Identifier);

            // Cleared only when both levels exist. The loop below creates a MachineProfile and a
            // CustomSettingProfile on demand for the first entry added.
            if (software.MachineProfile != null && software.MachineProfile.CustomSettingProfile != null)
            {
                software.MachineProfile.CustomSettingProfile.Properties.Clear();
            }

            foreach (var customProperty in this.customPropertyList)
            {
                // An all-null entry drops the whole custom setting profile when the software
                // already has a machine profile, and ends the copy in either case.
                if (customProperty.Name == null && customProperty.Value == null)
                {
                    if (software.MachineProfile != null)
                    {
                        software.MachineProfile.CustomSettingProfile = null;
                    }

                    break;
                }

                if (software.MachineProfile == null)
                {
                    software.MachineProfile = new MachineProfile();
                }

                if (software.MachineProfile.CustomSettingProfile == null)
                {
                    software.MachineProfile.CustomSettingProfile = new CustomSettingProfile();
                }

                software.MachineProfile.CustomSettingProfile.Properties.Add(customProperty);
            }

            // Reached after the loop in every case, including a clear-all list that only cleared
            // or nulled the custom settings.
            uc.UpdateSoftwareDetail(software, false);
        }
    }
}
