/*
 * Assigns an OS customization (host) profile to a server group or to a single host inside one
 * database transaction. ValidateParameter checks the target id, the type and the request profile,
 * and InvokeImpl then runs the group path or the host path and logs the update under the name that
 * path stored in sourceName. Each path reads the target and works out the profile source type and
 * vmType. It copies stored passwords into the request copy where the caller did not ask to change
 * them, then removes or detaches the previous profile. Last, it creates a new profile or looks up
 * a named one, connects it to the target and commits. GenerateDeleteHostProfileByProfileSource
 * picks out which parts of the old profile get deleted.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    internal class SetHostProfile : OperationContract<object>
    {
        /// <summary>
        /// Target kind. ValidateParameter lets only ServerDefinition and ServerGroup through, and
        /// InvokeImpl branches on it.
        /// </summary>
        private ElementType sourceType;
        /// <summary>
        /// Group or host id. Guid.Empty is rejected in ValidateParameter, and it is also the id the
        /// new profile setting is connected to.
        /// </summary>
        private Guid targetSourceId;
        /// <summary>
        /// Name of the group or host, filled in by the chosen path and used both in the event log
        /// message and as the generated profile's source name.
        /// </summary>
        private string sourceName = "";
        /// <summary>
        /// Working copy of the request profile. The password takeover in both paths writes stored
        /// passwords into it before it is turned into the new record.
        /// </summary>
        private Model.CustomProfile sourceHostProfile;
        /// <summary>
        /// Looked up with the keys "AccountPassword" and "DomainPassword". A true value keeps the
        /// request's own password; a null map, a missing key or false lets the stored password win.
        /// </summary>
        private Dictionary<string, bool> updatePasswordFlags;

        protected override UserAccountType Authority => UserAccountType.Administrators;

        protected override bool CheckRolePermission => true;

        protected override List<Guid> TargetResourceIdList => new List<Guid>() { targetSourceId };

        protected override ElementType TargetResourceType => sourceType;

        protected override bool UseEvent => true;

        /// <summary>
        /// Starts false and is only ever assigned true, by either path, when the checked group is a
        /// VmGroup. It is handed to GenerateTargetCustomProfile.
        /// </summary>
        bool vmType;
        /// <summary>
        /// Source tag for the new profile: Model for a Vm group, Group for the other allowed group
        /// types and Host for a single host. It also decides which old profile gets deleted.
        /// </summary>
        ProfileSource profileSourceType;

        public SetHostProfile(ElementType type, Guid targetId, Model.CustomProfile customProfile, Dictionary<string, bool> updatePasswords)
        {
            // A null request stays null here so that ValidateParameter reports it; otherwise a new
            // instance is filled by Copy and stored in place of the caller's object.
            Model.CustomProfile copyCustomProfile = null;
            if (customProfile != null)
            {
                copyCustomProfile = new Model.CustomProfile();
                copyCustomProfile.Copy(customProfile, false);
            }

            this.sourceType = type;
            this.targetSourceId = targetId;
            this.sourceHostProfile = copyCustomProfile;
            this.updatePasswordFlags = updatePasswords;

        }

        /// <summary>
        /// Each check throws ArgumentException naming the bad value. Both paths read
        /// sourceHostProfile.OsCustomSetting without their own null checks, so the last check
        /// guards them.
        /// </summary>
        protected override void ValidateParameter()
        {
            if (targetSourceId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "targetId"));
            }

            if (sourceType != ElementType.ServerDefinition &&
                sourceType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, sourceType));
            }

            if ((sourceHostProfile == null) || (sourceHostProfile.OsCustomSetting == null))
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "HostProfile"));
            }
        }

        /// <summary>
        /// The log entry is written only after a path returns normally, so a not-found or
        /// not-allowed error leaves no update entry. An unexpected type returns before logging, and
        /// every branch returns null.
        /// </summary>
        protected override object InvokeImpl()
        {
            switch (sourceType)
            {
                // 指定した対象がサーバグループの場合
                case ElementType.ServerGroup:
                    CreateHostProfileIdByGroupId(targetSourceId);
                    break;

                //指定した対象が物理マシンの場合
                case ElementType.ServerDefinition:
                    CreateHostProfileIdByHostId(targetSourceId);
                    break;
                default:
                    return null;
            }


            InformationLog(EventHistoryLevel.Normal
                , ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetHostProfileTab, sourceName, Resource.ActionUpdate));

            return null;
        }

        /// <summary>
        /// Group path. Every DAO comes from one transaction, so the delete, disconnect, create and
        /// connect steps below take effect only at Commit, and an exception before it skips the
        /// commit. settingDao and osCustomDao are both OsCustomSetting DAOs.
        /// </summary>
        private void CreateHostProfileIdByGroupId(Guid groupId)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var customDao = session.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                var settingDao = session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();
                var groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                var osCustomDao = session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();

                var group = groupDao.Read(groupId);
                if (group == null)
                {
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                }

                // サーバグループ種別が、「未登録」の場合と「物理グループ」の場合は
                // 割当先として使用不可とする。
                if (group.Type == ServerGroupType.Null || group.Type == ServerGroupType.Adm)
                {
                    // The message carries the group name, so the caller can see which group was
                    // refused.
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, group.Name));
                }

                // A Vm group (VM model) gets the Model source type, while every other allowed type
                // gets Group (this version's members of another version's ServerGroupVm and
                // ServerGroup, as the shell and the console tag the parts). vmType is set to true
                // when the group itself is a VmGroup, or
                // when a Vm group's first enumerated subgroup is a VmGroup.
                if (group.Type == ServerGroupType.Vm)
                {
                    // サーバグループ種別が、「仮想マシン」の場合、ソースの種別を「サーバグループ(仮想マシン)」にする
                    profileSourceType = ProfileSource.Model;

                    // 配下に仮想グループがある場合、frdというレコードを登録してvmグループのみとは区別する
                    foreach (var subGroup in groupDao.Enumerate(group))
                    {
                        // Because both branches break, a Vm group whose subgroups come back as
                        // VmGroup then General sets vmType, while General then VmGroup leaves it
                        // as it was.
                        if (subGroup.Type != ServerGroupType.VmGroup)
                            break;
                        else
                        {
                            vmType = true;
                            break;
                        }
                    }
                }
                else
                {
                    // サーバグループ種別が、「仮想グループ」の場合、ソースの種別を「サーバグループ(物理マシン)」にする
                    profileSourceType = ProfileSource.Group;
                    if(group.Type == ServerGroupType.VmGroup)
                    {
                        vmType = true;
                    }
                }

                // Stored before any write, so the log message and the generated profile both carry
                // the group name.
                sourceName = group.Name;

                // If the group already has a profile, it is used twice before the new one is made:
                // first its passwords are carried over, then it is detached or partly deleted.
                var customProfile = customDao.GetCustomProfile(group);
                if (customProfile != null)
                {
                    // パスワードの設定を引き継ぐ場合
                    if (customProfile.OsCustomSetting != null && IsTakeOverPassword("AccountPassword", customProfile.OsCustomSetting.OperatingSystemType))
                    {
                        // Example: with null flags and the same OS type on both sides, the stored
                        // account password replaces the request's. With {"AccountPassword": true},
                        // or with a different OS type, the request's password is kept.
                        sourceHostProfile.OsCustomSetting.DefaultPassword = customProfile.OsCustomSetting.DefaultPassword;
                    }
                    // The domain password is carried over only when the request creates a computer
                    // account and the stored profile has both a definition and a setting to read
                    // from.
                    if (sourceHostProfile.OsCustomDefinition != null && sourceHostProfile.OsCustomDefinition.DomainType == DomainType.CreateComputerAccount)
                    {
                        // ドメインのパスワード設定を引き継ぐ場合
                        if (customProfile.OsCustomDefinition != null && customProfile.OsCustomSetting != null && IsTakeOverPassword("DomainPassword", customProfile.OsCustomSetting.OperatingSystemType))
                        {
                            sourceHostProfile.OsCustomDefinition.DomainPassword = customProfile.OsCustomDefinition.DomainPassword;
                        }
                    }

                    // 【1003】名前付きプロファイルの割り当て情報を削除する
                    if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.NamedFlag == true)
                    {
                        // For a named stored profile, only the link between this group and its
                        // setting is removed; the profile records stay in place.
                        osCustomDao.Disconnect(group.Identifier , customProfile.OsCustomSetting);
                    }
                    else
                    {
                        // 既存のカスタムプロファイルが、同じサーバグループならば、関連レコードと共にデータベースから削除
                        if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.Source == ProfileSource.Model && profileSourceType == ProfileSource.Model)
                        {
                            // Deletion happens only when the stored source equals the source this
                            // call writes, for example Model and Model. An unnamed stored Group
                            // profile on a Vm group is neither deleted nor detached. The helper
                            // passes on only the parts tagged with that source.
                            customProfile = GenerateDeleteHostProfileByProfileSource(customProfile, ProfileSource.Model);
                            if (customProfile != null)
                            {
                                customDao.Delete(customProfile);
                            }
                        }
                        else if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.Source == ProfileSource.Group && profileSourceType == ProfileSource.Group)
                        {
                            customProfile = GenerateDeleteHostProfileByProfileSource(customProfile, ProfileSource.Group);
                            if (customProfile != null)
                            {
                                customDao.Delete(customProfile);
                            }
                        }
                    }
                }

                Model.CustomProfile hostProfile = null;

                // An unnamed request gets a new profile generated from it and created. A named
                // request instead reuses the existing named profile, looked up by identifier,
                // without creating anything.
                if (sourceHostProfile.OsCustomSetting.NamedFlag == false)
                {
                    // リクエストのホストプロファイルから、ソース情報以外の項目を取得したゲスト用プロファイルを作る
                    hostProfile = ProfileUtility.GenerateTargetCustomProfile(sourceHostProfile, profileSourceType, sourceName, updatePasswordFlags , vmType);
                    // Only a generated profile that has an OsCustomSetting is stored, and its
                    // answer file path is first rewritten through GenerateSysprepPath for this
                    // group.
                    if ((hostProfile != null) && (hostProfile.OsCustomSetting != null))
                    {
                        //応答ファイル格納場所指定のパス置換用の変数 '$'を${Host}に置き換える
                        hostProfile.OsCustomSetting.AnsFilePath = ProfileUtility.GenerateSysprepPath(session, hostProfile.OsCustomSetting.AnsFilePath, true, ElementType.ServerGroup, group.Identifier);

                        // 新規にゲスト用プロファイルをデータベースに登録する
                        customDao.Create(hostProfile);
                    }
                    else
                    {
                        // 作成したプロフィールからホストプロフィールが作成できない場合は
                        if (profileSourceType == ProfileSource.Model)
                        {
                            // サーバグループに「管理VM定義情報」がなくホストプロファイルがなしの場合に、カスタムプロファイル情報は
                            // 出来て、オペレーティングシステム情報が無い場合があるため、ホストプロファイルを新規作成した場合は
                                                       
                            if (hostProfile == null)
                            {
                                // Vm group fallback. Generation gave null or a profile without
                                // OsCustomSetting; in the second case that profile is reused and
                                // given a fresh setting.
                                hostProfile = new Model.CustomProfile();
                            }
                            
                            // Only the OS type, source and source name are filled in. A
                            // Group-source group that reaches the enclosing else gets no profile
                            // and therefore no connection below.
                            hostProfile.OsCustomSetting = new Model.OsCustomSetting();
                            // オペレーティングシステムの種類を設定（必須項目）
                            hostProfile.OsCustomSetting.OperatingSystemType = sourceHostProfile.OsCustomSetting.OperatingSystemType;
                            // ソースの種別を設定（必須項目）
                            hostProfile.OsCustomSetting.Source = profileSourceType;
                            // ソース名を設定
                            hostProfile.OsCustomSetting.SourceName = sourceName;

                            // ゲスト用プロファイルをデータベースに登録する
                            customDao.Create(hostProfile);
                        }
                    }
                }
                else
                {
                    // If no named profile has this identifier, the exception comes before Commit,
                    // so the disconnect or delete done above is not committed.
                    Model.CustomProfile customProfileNamed = customDao.Find(sourceHostProfile.Identifier);

                    if (customProfileNamed == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "HostProfile"));
                    }
                    else
                    {
                        hostProfile = customProfileNamed;
                    }
                }

                // サーバグループにホストプロファイルのIdentifierをセットする
                // ホストプロフィールのアサイン情報をデータベースに登録する
                if (hostProfile != null && hostProfile.OsCustomSetting != null)
                {
                    // Skipped when no profile with a setting was produced, which leaves the group
                    // without a profile once the old one has been removed.
                    settingDao.Connect(targetSourceId, hostProfile.OsCustomSetting);
                }

                // ゲスト用ホストプロフィールのデータベース反映を確定する
                session.Commit();

            }


        }

        /// <summary>
        /// Host path, with the same steps as the group path but using source Host and the host
        /// name, and taking vmType from the host's owning group. A missing host or owner group
        /// throws before anything changes.
        /// </summary>
        private void CreateHostProfileIdByHostId(Guid hostId)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                var customDao = session.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                var settingDao = session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();
                var groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                var osCustomDao = session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();
                var machineDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                // 指定したホストの情報を取得する。
                var host = machineDao.Read(hostId);
                if (host == null)
                {
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }

                var group = groupDao.Read(host.OwnerGroupId);
                if (group == null)
                {
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                }

                // サーバグループ種別が、「仮想グループ」の場合		
                foreach (var subGroup in groupDao.Enumerate(group))
                {
                    // As in the group path, only the owner group's first enumerated subgroup is
                    // checked; the owner group's own type is not looked at.
                    if (subGroup.Type != ServerGroupType.VmGroup)
                        break;
                    else
                    {
                        vmType = true;
                        break;
                    }
                }

                // The host name goes into the log and into the generated profile's source name.
                sourceName = host.HostName;
                profileSourceType = ProfileSource.Host;

                var customProfile = customDao.GetCustomProfile(host);

                if (customProfile != null)
                {
                    // パスワードの設定を引き継ぐ場合
                    if (customProfile.OsCustomSetting != null && IsTakeOverPassword("AccountPassword", customProfile.OsCustomSetting.OperatingSystemType))
                    {
                        sourceHostProfile.OsCustomSetting.DefaultPassword = customProfile.OsCustomSetting.DefaultPassword;
                    }
                    if (sourceHostProfile.OsCustomDefinition != null && sourceHostProfile.OsCustomDefinition.DomainType == DomainType.CreateComputerAccount)
                    {
                        // ドメインのパスワード設定を引き継ぐ場合
                        if (customProfile.OsCustomDefinition != null && customProfile.OsCustomSetting != null && IsTakeOverPassword("DomainPassword", customProfile.OsCustomSetting.OperatingSystemType))
                        {
                            sourceHostProfile.OsCustomDefinition.DomainPassword = customProfile.OsCustomDefinition.DomainPassword;
                        }
                    }

                    // 【1003】名前付きプロファイルの割り当て情報を削除する
                    if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.NamedFlag == true)
                    {
                        // For a named stored profile, only the link from this host is removed.
                        osCustomDao.Disconnect(host.Identifier, customProfile.OsCustomSetting);
                    }
                    else
                    {
                        // 既存のカスタムプロファイルが、同じ物理サーバ種別ならば、関連レコードと共にデータベースから削除
                        if (customProfile.OsCustomSetting != null && customProfile.OsCustomSetting.Source == ProfileSource.Host)
                        {
                            // An unnamed stored profile tagged Host is cut down to its Host-tagged
                            // parts and deleted. A stored profile with any other source is left as
                            // it is.
                            customProfile = GenerateDeleteHostProfileByProfileSource(customProfile, ProfileSource.Host);
                            if (customProfile != null)
                            {
                                customDao.Delete(customProfile);
                            }
                        }
                    }
                }

                Model.CustomProfile hostProfile = null;

                if (sourceHostProfile.OsCustomSetting.NamedFlag == false)
                {
                    // リクエストのホストプロファイルから、ソース情報以外の項目を取得したゲスト用プロファイルを作る
                    hostProfile = ProfileUtility.GenerateTargetCustomProfile(sourceHostProfile, profileSourceType, sourceName, updatePasswordFlags , vmType);
                    // There is no fallback here, unlike the group path: if generation yields
                    // nothing with a setting, no profile is created.
                    if ((hostProfile != null) && (hostProfile.OsCustomSetting != null))
                    {
                        //応答ファイル格納場所指定のパス置換用の変数 '$'を${Host}に置き換える
                        hostProfile.OsCustomSetting.AnsFilePath = ProfileUtility.GenerateSysprepPath(session, hostProfile.OsCustomSetting.AnsFilePath, true, ElementType.ServerDefinition, host.Identifier);

                        // 新規にゲスト用プロファイルをデータベースに登録する
                        customDao.Create(hostProfile);
                    }
                }
                else
                {
                    // A missing named profile throws before Commit, so the earlier disconnect or
                    // delete is not committed.
                    Model.CustomProfile customProfileNamed = customDao.Find(sourceHostProfile.Identifier);

                    if (customProfileNamed == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "HostProfile"));
                    }
                    else
                    {
                        hostProfile = customProfileNamed;
                    }
                }

                // ホストプロフィールのアサイン情報をデータベースに登録する
                if (hostProfile != null)
                {
                    // targetSourceId equals hostId on this path.
                    settingDao.Connect(targetSourceId, hostProfile.OsCustomSetting);
                }

                // ゲスト用ホストプロフィールのデータベース反映を確定する
                session.Commit();
            }
        }

        /// <summary>
        /// Builds a new CustomProfile holding only the parts of the stored profile whose Source
        /// equals source, for customDao.Delete to remove. It returns null when there is no setting
        /// or the setting's source differs. Example with source Group: a Group setting, a Host
        /// OrganizedDefinition and network definitions tagged Group, Host, Group give the setting,
        /// no organized definition and two network definitions. The parameter hides the
        /// sourceHostProfile field.
        /// </summary>
        private Model.CustomProfile GenerateDeleteHostProfileByProfileSource(Model.CustomProfile sourceHostProfile, ProfileSource source)
        {
            var retHostProfile = new Model.CustomProfile();

            // ソース情報がない場合は、削除しない
            if (sourceHostProfile == null || sourceHostProfile.OsCustomSetting == null)
            {
                return null;
            }

            // ソース情報が指定したものと違う場合、更新しない
            if (sourceHostProfile.OsCustomSetting.Source != source)
            {
                return null;
            }

            if (sourceHostProfile.OsCustomSetting.Source == source)
            {
                retHostProfile.OsCustomSetting = sourceHostProfile.OsCustomSetting;
            }

            // 組織情報のソースが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile.OrganizedDefinition != null && sourceHostProfile.OrganizedDefinition.Source == source)
            {
                retHostProfile.OrganizedDefinition = sourceHostProfile.OrganizedDefinition;
            }
            else
            {
                // A part from another source is left null, so it is not deleted along with this
                // profile.
                retHostProfile.OrganizedDefinition = null;
            }

            // OS定義情報のソースが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile.OsCustomDefinition != null && sourceHostProfile.OsCustomDefinition.Source == source)
            {
                retHostProfile.OsCustomDefinition = sourceHostProfile.OsCustomDefinition;
            }
            else
            {
                retHostProfile.OsCustomDefinition = null;
            }

            // ネットワーク定義情報のソースが異なる定義は削除，＋ソースがが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile.NetworkCustomDefinitions != null && sourceHostProfile.NetworkCustomDefinitions.Count > 0)
            {
                foreach (var networkCustomDefinition in sourceHostProfile.NetworkCustomDefinitions)
                {
                    if (networkCustomDefinition.Source == source)
                    {
                        retHostProfile.NetworkCustomDefinitions.Add(networkCustomDefinition);
                    }
                }
            }

            // FirstLogonCommandのソースが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile != null && sourceHostProfile.FirstLogonCommands.Count > 0)
            {
                foreach (var firstLogonCommand in sourceHostProfile.FirstLogonCommands)
                {
                    if (firstLogonCommand.Source == source)
                    {
                        retHostProfile.FirstLogonCommands.Add(firstLogonCommand);
                    }
                }
            }

            // OsServiceProfileのソースが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile != null && sourceHostProfile.OsServiceProfiles.Count > 0)
            {
                foreach (var serviceProfile in sourceHostProfile.OsServiceProfiles)
                {
                    if (serviceProfile.Source == source)
                    {
                        retHostProfile.OsServiceProfiles.Add(serviceProfile);
                    }
                }
            }

            // AccountProfileのソースが異なるならば、識別子が空のレコードを削除用に指定する
            if (sourceHostProfile != null && sourceHostProfile.AccountProfiles.Count > 0)
            {
                foreach (var accountProfile in sourceHostProfile.AccountProfiles)
                {
                    if (accountProfile.Source == source)
                    {
                        retHostProfile.AccountProfiles.Add(accountProfile);
                    }
                }
            }

            // NetworkInStallProfile,SnmpProfileは、他のテーブルからの参照がないので、削除処理は行わない

            return retHostProfile;
        }

        /// <summary>
        /// パスワードを引き継ぐ必要があるかどうか判断する
        /// 引き継ぐ必要がある場合は、trueを返す
        /// </summary>
        /// <param name="key"></param>
        /// <param name="osType"></param>
        /// <returns></returns>
        private bool IsTakeOverPassword(string key, OperatingSystemType osType)
        {
            // True when the caller did not ask to update this password and the request's OS type
            // equals the stored one. Example: with flags {"DomainPassword": true} and the same OS
            // type, "AccountPassword" gives true and "DomainPassword" gives false.
            return ((updatePasswordFlags == null || !updatePasswordFlags.ContainsKey(key) || updatePasswordFlags[key] == false) && (sourceHostProfile.OsCustomSetting.OperatingSystemType == osType));
        }
    }
}
