/*
 * Checks that the caller may create virtual machines in a VM group, records the needed
 * configuration in one database transaction, and returns the action orders that will create the
 * machines. The job object holds the request data. GetActionOrder first encodes plain-text
 * passwords in its own custom profile, then CreateMaker picks one of eight maker classes from the
 * host identifier, the import extension, the upload ticket and the manual flag. Each maker's
 * Create validates its inputs and, under a process-wide lock, resolves the target model group and
 * optional template, runs PreCommitProcess and commits. Only after the commit does it build the
 * ordered action list. Single makers reconfigure the one given host, while multi makers derive
 * HostCount new hosts from it and emit orders per host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VM作成の作業情報を保持して、実行時に必要となるアクションオーダを生成します。
    /// </summary>
    internal class CreateEmptyVMWithProfile : JobOperation<string>
    {
        /// <summary>
        /// Number of hosts the multi makers ask HostUtility.CreateHostInfo to create; the single
        /// makers do not read it.
        /// </summary>
        internal int HostCount { get; private set; }
        /// <summary>
        /// Passed to CreateHostInfo together with HostCount, so only the multi path uses it.
        /// </summary>
        internal string Tag { get; private set; }
        /// <summary>
        /// Consulted only when Extension is Undefined: true selects the machine-profile makers,
        /// which build empty machines from OS info and image files, and false selects the template
        /// makers.
        /// </summary>
        internal bool IsManual { get; private set; }
        /// <summary>
        /// Resolved through OsNames.GetOsInfoByCode, and only by the machine-profile makers.
        /// </summary>
        internal int OsCodeNumber { get; private set; }
        /// <summary>
        /// Passed into CreateEmptyMachineToGroupOrder by the machine-profile makers only.
        /// </summary>
        internal DatastoreFile[] ImageFiles { get; private set; }
        /// <summary>
        /// In the single path this object is modified (ParentId and a default start date) and
        /// stored only if the host has no service profile yet. In the multi path it goes to
        /// CreateHostInfo unchanged.
        /// </summary>
        internal ServiceProfile ServiceProfile { get; private set; }

        /// <summary>
        /// Guid.Empty means no template; any other value must name an existing scenario, or
        /// GetTemplateModel throws.
        /// </summary>
        internal Guid TempleteId { get; private set; }
        /// <summary>
        /// The single path puts Copy results of these profiles into a new machine profile, while
        /// the multi path adds these same instances to one.
        /// </summary>
        internal NetworkProfile[] NetworkProfiles { get; private set; }
        /// <summary>
        /// Holds a new CustomProfile filled by Copy from the constructor argument, so the password
        /// rewriting in EncodePassword acts on this object rather than on the one the constructor
        /// received.
        /// </summary>
        internal CustomProfile CustomProfile { get; private set; }

        /// <summary>
        /// Used only by the local-import makers, which check it and prepare it with Extension
        /// before the transaction opens.
        /// </summary>
        internal DirectoryContents DirContents { get; private set; }
        /// <summary>
        /// Checked by the remote-import makers and sent in their upload order.
        /// </summary>
        internal FileContents[] FileContents { get; private set; }
        /// <summary>
        /// Any value other than Undefined selects an import maker, whatever IsManual is.
        /// </summary>
        internal FileExtensionType Extension { get; private set; }
        /// <summary>
        /// With an extension set, a null, empty or whitespace ticket selects local import and any
        /// other value selects remote import. In the remote orders the ticket ties the upload,
        /// import and cleanup steps together.
        /// </summary>
        internal string FileUploadTicket { get; private set; }

        #region パラメータ

        /// <summary>
        /// Keys under which the constructor stores the group id, host and machine profile id in
        /// ParameterList; the getters below cast the stored values back, so each entry must keep
        /// its type.
        /// </summary>
        private const string groupIdKey = "groupIdKey";
        private const string hostKey = "hostKey";
        private const string machineProfileIdKey = "machineProfileIdKey";

        /// <summary>
        /// The VM group that GetServerGroup reads and the only id handed to the tenant check.
        /// </summary>
        internal Guid GroupId
        {
            get { return (Guid)ParameterList[groupIdKey]; }
        }

        /// <summary>
        /// Starts as the definition given to the constructor; ReloadHost replaces it with the
        /// stored one in the single path. An empty Identifier is what selects the multi makers.
        /// </summary>
        internal ServerDefinition Host
        {
            get { return (ServerDefinition)ParameterList[hostKey]; }
        }

        /// <summary>
        /// Matched against the machine profiles of the tenant group in GetMachineProfileSetting.
        /// </summary>
        internal Guid MachineProfileId
        {
            get { return (Guid)ParameterList[machineProfileIdKey]; }
        }

        #endregion

        #region 全部のサブクラスで共通で利用する権限制限用プロパティ

        /// <summary>
        /// 実行に必要な権限を提供します。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// 権限チェック時に、ロールチェックを実施する場合はtrue。
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// 実行に必要なロールを取得する際に利用するキーワードを提供します。
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "createvirtualmachine"; }
        }

        /// <summary>
        /// テナントチェック用のグループIDリストを取得します。
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // A new list is built on every read, holding only the target group id, so the base
            // class checks the tenant against that one group.
            get { return new List<Guid> { GroupId }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Scenario; }
        }

        #endregion

        /// <summary>
        /// 必要情報を指定して、コンストラクタ
        /// </summary>
        /// <param name="groupId" >VMを作成するグループID</param>
        /// <param name="host" >作成するホスト定義</param>
        /// <param name="isManual">checkbox value if true or false</param>
        /// <param name="machineProfileId">マシンプロファイルID</param>
        /// <param name="templeteId">テンプレートID</param>
        public CreateEmptyVMWithProfile(
            Guid groupId, 
            ServerDefinition host, 
            int hostCount,
            string tag,
            bool isManual,
            int osCodeNumber,
            DatastoreFile[] imageFiles,
            ServiceProfile serviceProfile,
            Guid machineProfileId, 
            Guid templeteId, 
            NetworkProfile[] networkProfiles, 
            CustomProfile customProfile,
            DirectoryContents dirContents,
            FileContents[] fileContents,
            FileExtensionType extension,
            string fileUploadTicket)
        {
            // A null custom profile stays null, which makes EncodePassword, DeleteCustomProfile
            // and CreateCustomProfile skip their work.
            CustomProfile copyCustomProfile = null;
            if (customProfile != null)
            {
                copyCustomProfile =  new CustomProfile();
                copyCustomProfile.Copy(customProfile, false);
            }

            // Arrays and the service profile are kept by reference, so later changes to them
            // through other references are seen by the makers.
            HostCount = hostCount;
            Tag = tag;
            IsManual = isManual;
            OsCodeNumber = osCodeNumber;
            ImageFiles = imageFiles;
            ServiceProfile = serviceProfile;
            TempleteId = templeteId;
            NetworkProfiles = networkProfiles;
            CustomProfile = copyCustomProfile;
            DirContents = dirContents;
            FileContents = fileContents;
            Extension = extension;
            FileUploadTicket = fileUploadTicket;

            // These three go into ParameterList rather than auto-properties, and the typed getters
            // read them back from there; ReloadHost later overwrites the host entry.
            ParameterList[groupIdKey] = groupId;
            ParameterList[hostKey] = host;
            ParameterList[machineProfileIdKey] = machineProfileId;
        }

        /// <summary>
        /// VM作成のActionOrderを返します。
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            // Runs before any maker writes the custom profile, because CreateCustomProfile and
            // CreateHostInfo store this object and must receive the encoded passwords.
            EncodePassword();
            // CreateMaker only chooses the class; Create then validates, writes to the store and
            // builds the orders.
            CreateActionOrderMaker maker = CreateMaker();
            return maker.Create();
        }

        /// <summary>
        /// 同期時はアクションの失敗を例外化する。
        /// 非同期時は通常通りJobIdを返却
        /// </summary>
        /// <param name="job">job</param>
        protected override string GetResult(Job job)
        {
            // In synchronous mode only the first action frame is inspected, and its recorded
            // exception, if any, is rethrown as the job's failure. In asynchronous mode, or with
            // no frames, the job id is returned.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null) throw exception;
            }
            Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
            return job.JobId;
        }

        internal void ReloadHost(ConfigurationManagement.Dao.ServerDefinition dao)
        {
            // Reads the host again by the current Host identifier through the given DAO. The
            // single makers pass the DAO from the open transaction, and the result may be null,
            // which SingleCreateActionOrderMaker.PreCommitProcess checks.
            ParameterList[hostKey] = dao.Read(Host.Identifier);
        }

        private void EncodePassword()
        {
            // Nothing to encode without a custom profile; a named OS setting below is also left as
            // it is.
            if (CustomProfile == null) return;

            // Filled here and passed by ref to the built-in admin cross-reference check; this
            // method does not read it afterwards.
            Dictionary<string, bool> crossReferenceInfoList = new Dictionary<string, bool>();
            // Only an unnamed OS setting has its passwords encoded here.
            if (CustomProfile.OsCustomSetting != null && CustomProfile.OsCustomSetting.NamedFlag == false)
            {
                CryptEncoding encoder = new CryptEncoding();

                //Disk Imageの場合、自動入力は行われないため、再度値の確認を行う。
                if (String.IsNullOrWhiteSpace(CustomProfile.OsCustomSetting.DefaultPassword) == false)
                {
                    // A non-blank default password marks the AccountPassword entry before the
                    // cross-reference check runs.
                    crossReferenceInfoList["AccountPassword"] = true;
                }
                //管理者情報のクロスリファレンスを確認
                ProfileUtility.CrossReferenceBuiltinAdminProfile(CustomProfile, ref crossReferenceInfoList, false);

                // The default and domain passwords carry no plain-text flag, so they are encoded
                // on every call, whatever their current state.
                CustomProfile.OsCustomSetting.DefaultPassword
                    = encoder.Encode(CustomProfile.OsCustomSetting.DefaultPassword);

                if (CustomProfile.OsCustomDefinition != null)
                {
                    CustomProfile.OsCustomDefinition.DomainPassword
                        = encoder.Encode(CustomProfile.OsCustomDefinition.DomainPassword);
                }

                // Only accounts flagged as plain text are encoded, and clearing the flag keeps a
                // later pass from encoding them again.
                if (CustomProfile.AccountProfiles != null)
                {
                    foreach (AccountProfile account in CustomProfile.AccountProfiles)
                    {
                        if (account.PasswordIsPlainText)
                        {
                            account.Password = encoder.Encode(account.Password);
                            account.PasswordIsPlainText = false;
                        }
                    }
                }

                // Account profiles are checked after encoding, so the check sees the encoded
                // values.
                ProfileUtility.CheckCustomProfileAccountProfile(CustomProfile);
            }
        }

        private CreateActionOrderMaker CreateMaker()
        {
            // An empty host identifier means new hosts are generated (multi makers); a set
            // identifier means the existing host is configured (single makers). Example: empty id,
            // Undefined extension, IsManual false gives MultiCreateActionOrderMakerFromTemplate. A
            // set id, a set extension and a non-blank ticket gives
            // SingleCreateActionOrderMakerFromRemoteImport.
            if (Host.Identifier == Guid.Empty)
            {
                // Import takes priority: once an extension is set, IsManual is never consulted.
                if (Extension != FileExtensionType.Undefined)
                {
                    // A whitespace-only ticket counts as no ticket, so local import is chosen.
                    if (string.IsNullOrWhiteSpace(this.FileUploadTicket))
                    {
                        return new MultiCreateActionOrderMakerFromLocalImport(this);
                    }
                    else
                    {
                        return new MultiCreateActionOrderMakerFromRemoteImport(this);
                    }
                }
                else if(IsManual)
                {
                    return new MultiCreateActionOrderMakerFromMachineProfile(this);
                }
                else
                {
                    return new MultiCreateActionOrderMakerFromTemplate(this);
                }
            }
            else
            {
                if (Extension != FileExtensionType.Undefined)
                {
                    // Same ticket rule as the multi branch: a blank ticket means local import.
                    if (string.IsNullOrWhiteSpace(this.FileUploadTicket))
                    {
                        return new SingleCreateActionOrderMakerFromLocalImport(this);
                    }
                    else
                    {
                        return new SingleCreateActionOrderMakerFromRemoteImport(this);
                    }
                }
                else if (IsManual)
                {
                    return new SingleCreateActionOrderMakerFromMachineProfile(this);
                }
                else
                {
                    return new SingleCreateActionOrderMakerFromTemplate(this);
                }
            }
        }

        #region Maker

        /// <summary>
        /// Shared skeleton for all makers. Create fixes the order validate, lock, transaction,
        /// model lookup, PreCommitProcess, commit, and then order building; subclasses fill in only
        /// the validation, the writes and the order list.
        /// </summary>
        internal abstract class CreateActionOrderMaker
        {
            /// <summary>
            /// The job whose properties every maker reads, and whose host entry the single makers
            /// reload.
            /// </summary>
            protected CreateEmptyVMWithProfile caller;

            /// <summary>
            /// The model group all created orders target; SetVmModel assigns it during Create.
            /// </summary>
            protected ServerGroup vmModel;
            /// <summary>
            /// Stays null when TempleteId is empty; read later by UpdateTemplateAtOnline and
            /// CreateHostInfo.
            /// </summary>
            protected Model.Scenario templateModel;

            /// <summary>
            /// These DAOs are null until Create assigns them from the open transaction, so only
            /// code running inside Create can use them.
            /// </summary>
            protected ConfigurationManagement.Dao.ServerGroup groupDao;
            protected ConfigurationManagement.Dao.ServerDefinition hostDao;
            protected ConfigurationManagement.Dao.Scenario scenarioDao;
            protected ConfigurationManagement.Dao.ScenarioRelation scenarioRelationDao;
            protected ConfigurationManagement.Dao.ServiceProfile serviceProfileDao;
            protected ConfigurationManagement.Dao.MachineProfile machineProfileDao;
            protected ConfigurationManagement.Dao.MachineProfileSetting profileSettingDao;
            protected ConfigurationManagement.Dao.ComputerSystemProfile computerSystemProfileDao;
            protected ConfigurationManagement.Dao.CustomProfile customProfileDao;
            protected ConfigurationManagement.Dao.OsCustomSetting osSettingDao;

            internal CreateActionOrderMaker(CreateEmptyVMWithProfile caller)
            {
                this.caller = caller;

                groupDao = null;
                hostDao = null;
                scenarioDao = null;
                scenarioRelationDao = null;
                serviceProfileDao = null;
                machineProfileDao = null;
                profileSettingDao = null;
                computerSystemProfileDao = null;
                customProfileDao = null;
                osSettingDao = null;
            }

            internal ActionOrder[] Create()
            {
                // Validation, including the import makers' directory preparation, runs before the
                // lock and the transaction are taken.
                ValidateParameter();

                // The type object of UniversalConnectorServer is the lock, so every Create in the
                // process that reaches this point runs one at a time. The check-then-create of
                // model groups and hosts is therefore not interleaved between requests here.
                lock (typeof(UniversalConnectorServer))
                {
                    try
                    {
                        // Commit is reached only when every step before it succeeds; an exception
                        // skips it and leaves the using block.
                        using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                            hostDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                            scenarioDao = session.GetDao<ConfigurationManagement.Dao.Scenario>();
                            scenarioRelationDao = session.GetDao<ConfigurationManagement.Dao.ScenarioRelation>();
                            serviceProfileDao = session.GetDao<ConfigurationManagement.Dao.ServiceProfile>();
                            machineProfileDao = session.GetDao<ConfigurationManagement.Dao.MachineProfile>();
                            profileSettingDao = session.GetDao<ConfigurationManagement.Dao.MachineProfileSetting>();
                            computerSystemProfileDao = session.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();
                            customProfileDao = session.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                            osSettingDao = session.GetDao<ConfigurationManagement.Dao.OsCustomSetting>();

                            // The model group and template are resolved before PreCommitProcess
                            // because the single path relates the template and the multi path
                            // passes it to CreateHostInfo.
                            GetVmModel(session);
                            GetTemplateModel(session);

                            PreCommitProcess(session);

                            session.Commit();
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are logged with their message and rethrown with throw, which
                        // keeps the original exception and stack trace.
                        Logger.DebugLogging(DLevel.ERROR, "Cancel CreateVM in Portal View : " + e.Message);
                        throw;
                    }
                }

                // The orders are built after the commit and outside the lock, from vmModel and the
                // host state that PreCommitProcess left on the maker or the job.
                return CreateActionOrderList().ToArray();
            }

            /// <summary>
            /// By default there are no checks; the import makers override this to check their file
            /// inputs.
            /// </summary>
            protected virtual void ValidateParameter()
            {
                
            }

            /// <summary>
            /// PreCommitProcess does its writes inside the transaction, and CreateActionOrderList
            /// runs after the commit with no DAO access needed.
            /// </summary>
            protected abstract void PreCommitProcess(ConfigurationManagement.Transaction session);
            protected abstract List<ActionOrder> CreateActionOrderList();

            #region GetVmModel

            /// <summary>
            /// The group must exist, must be a VM group and must have no model subgroups, and the
            /// requested machine profile must be available in it. Only then is the model group
            /// found or created.
            /// </summary>
            private void GetVmModel(ConfigurationManagement.Transaction session)
            {
                ServerGroup group = GetServerGroup();
                CheckGroupHasVmModel(group);
                MachineProfileSetting profileSetting = GetMachineProfileSetting(group);
                SetVmModel(group, profileSetting);
            }

            private void GetTemplateModel(ConfigurationManagement.Transaction session)
            {
                // Without a template id the template stays null and nothing is read.
                if (caller.TempleteId == Guid.Empty) return;

                templateModel = scenarioDao.Read(caller.TempleteId);

                if (templateModel != null) return;

                // A template id with no stored scenario raises an ArgumentException naming
                // templateModel.
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "templateModel"));
            }

            private ServerGroup GetServerGroup()
            {
                ServerGroup group = groupDao.Read(caller.GroupId);

                // A missing group and a group of another type raise the same not-found error.
                if (group == null || group.Type != ServerGroupType.VmGroup)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageGroupNotFound));
                }
                return group;
            }

            private void CheckGroupHasVmModel(ServerGroup group)
            {
                // Any subgroup returned by Enumerate that is a ModelGroup or VmModelGroup rejects
                // the request.
                foreach (ServerGroup subGroup in groupDao.Enumerate(group))
                {
                    if (subGroup.Type == ServerGroupType.ModelGroup
                        || subGroup.Type == ServerGroupType.VmModelGroup)
                    {
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotExecuteGroup));
                    }
                }
            }

            private MachineProfileSetting GetMachineProfileSetting(ServerGroup group)
            {
                // Returns the first profile in the tenant group whose machine profile id matches;
                // if none matches, an ArgumentException naming machineProfile is thrown.
                foreach (MachineProfileSetting profile
                    in profileSettingDao.EnumerateProfileInTenantGroup(group))
                {
                    if (profile.MachineProfile.Identifier == caller.MachineProfileId)
                    {
                        return profile;
                    }
                }

                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "machineProfile"));
            }

            /// <summary>
            /// Three strategies are tried in order, and the first that returns true has set
            /// vmModel. Example: a named profile "web" whose setting has no group under this VM
            /// group, and with no online model group named "web", falls through to the third
            /// strategy, which creates one. An unnamed profile whose setting group lies elsewhere
            /// fails all three and throws.
            /// </summary>
            private void SetVmModel(ServerGroup group, MachineProfileSetting machineProfileSetting)
            {
                if (SetVmModelByMachineProfile(group, machineProfileSetting)) return;
                if (SetVmModelByNamedMachineProfile(group, machineProfileSetting)) return;
                if (CreateVmModelByNamedMachineProfile(group, machineProfileSetting)) return;

                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineProfile"));
            }

            private bool SetVmModelByMachineProfile(
                ServerGroup group, MachineProfileSetting machineProfileSetting)
            {
                // The setting's own server group counts only when its parent is exactly the
                // requested VM group.
                if (machineProfileSetting.ServerGroup != null 
                    && machineProfileSetting.ServerGroup.ParentGroupId == group.Identifier)
                {
                    vmModel = machineProfileSetting.ServerGroup;
                    return true;
                }
                return false;
            }

            private bool SetVmModelByNamedMachineProfile(
                ServerGroup group, MachineProfileSetting machineProfileSetting)
            {
                // Only named machine profiles are matched to a model group by name.
                if (machineProfileSetting.MachineProfile.ComputerSystemProfile.NamedFlag == false)
                    return false;

                foreach (ServerGroup subGroup in groupDao.Enumerate(group))
                {
                    // Needs a VmOnlineModelGroup whose name equals the profile name and whose
                    // subtype is not OnlineViewGroup; the first such group wins.
                    if (subGroup.Type == ServerGroupType.VmOnlineModelGroup
                        && machineProfileSetting.MachineProfile.ProfileName == subGroup.Name
                        && subGroup.SubType != ServerGroupSubType.OnlineViewGroup)
                    {
                        vmModel = subGroup;
                        return true;
                    }
                }

                return false;
            }

            private bool CreateVmModelByNamedMachineProfile(
                ServerGroup group, MachineProfileSetting machineProfileSetting)
            {
                if (machineProfileSetting.MachineProfile.ComputerSystemProfile.NamedFlag == false)
                    return false;

                // The new model group is named after the profile, placed under the VM group with
                // priority 1, and inherits the pool search mode. It is written through the
                // transaction's DAO, so it commits together with the rest.
                ServerGroup model = new ServerGroup();
                model.Name = machineProfileSetting.MachineProfile.ProfileName;
                model.ParentGroupId = group.Identifier;
                model.Type = ServerGroupType.VmOnlineModelGroup;
                model.PoolServerSearchMode = group.PoolServerSearchMode;
                model.Priority = 1;
                groupDao.Create(model);

                // Links the named profile's computer system profile to the new group, so
                // SetVmModelByNamedMachineProfile can find the group by name next time.
                computerSystemProfileDao.Connect(model, machineProfileSetting.MachineProfile.ComputerSystemProfile);

                vmModel = model;

                // The parent group's default model name is updated to the new group's name.
                ServerGroupUtility.UpdateDefaultModelName(groupDao, group.Identifier, vmModel.Name);

                return true;
            }

            #endregion
        }

        /// <summary>
        /// Configures the one existing host given in the request; HostCount and Tag are not used on
        /// this path.
        /// </summary>
        internal abstract class SingleCreateActionOrderMaker : CreateActionOrderMaker
        {
            internal SingleCreateActionOrderMaker(CreateEmptyVMWithProfile caller)
                : base(caller)
            {

            }

            protected sealed override void PreCommitProcess(ConfigurationManagement.Transaction session)
            {
                // Reloaded inside the transaction so that every later step works on the stored
                // definition; a host deleted since the request arrived gives null and an error.
                caller.ReloadHost(hostDao);

                if (caller.Host == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }

                // Removal comes first: the old machine and custom profiles are detached before the
                // template relations are updated and new profiles are created, so the delete steps
                // act on the previous profiles, not on the ones connected below.
                DeleteMachineProfile();
                DeleteCustomProfile();
                UpdateTemplateAtOnline();
                CreateNetworkProfile();
                CreateCustomProfile();
                ConnectServiceProfile();
            }

            /// <summary>
            /// A named computer system profile can be linked elsewhere, so it is only disconnected
            /// from the host; an unnamed one is deleted with the host's machine profile.
            /// </summary>
            private void DeleteMachineProfile()
            {
                MachineProfile profile = machineProfileDao.GetMachineProfileByServerDefinition(caller.Host);
                if (profile == null) return;
                if (profile.ComputerSystemProfile == null) return;
                if (profile.ComputerSystemProfile.NamedFlag)
                {
                    computerSystemProfileDao.Disconnect(caller.Host, profile.ComputerSystemProfile);
                }
                else
                {
                    machineProfileDao.Delete(caller.Host);
                }
            }

            private void DeleteCustomProfile()
            {
                // Existing OS settings are touched only when a new custom profile is supplied.
                if (caller.CustomProfile == null) return;
                CustomProfile profile = customProfileDao.GetCustomProfile(caller.Host);
                if (profile == null) return;
                if (profile.OsCustomSetting == null) return;
                if (profile.OsCustomSetting.NamedFlag)
                {
                    osSettingDao.Disconnect(caller.Host.Identifier, profile.OsCustomSetting);
                }
                else
                {
                    // An unnamed setting is deleted only when its source is UserCreated; settings
                    // from other sources are left attached.
                    if (profile.OsCustomSetting.Source != ProfileSource.UserCreated) return;
                    customProfileDao.Delete(profile);
                }
            }

            private void UpdateTemplateAtOnline()
            {
                // Without a template, scenario relations are left as they are.
                if (templateModel == null) return;
                // The template is related at the Online point, while Separate and Joint are
                // rebuilt with their non-template relations only, because a null scenario adds
                // nothing.
                UpdateTemplateAt(ScenarioPoint.Online, templateModel);
                UpdateTemplateAt(ScenarioPoint.Separate, null);
                UpdateTemplateAt(ScenarioPoint.Joint, null);
            }

            private void UpdateTemplateAt(
                ScenarioPoint point, Model.Scenario scenario)
            {
                // Maps scenario id to scenario image id for the relations kept at this point;
                // Dictionary.Add throws ArgumentException if a scenario id appears twice.
                Dictionary<Guid, Guid> relationList = new Dictionary<Guid, Guid>();
                foreach (Model.Scenario relation in scenarioDao.Enumerate(caller.Host, point))
                {
                    // Template scenarios are dropped from the kept set, so the only template left
                    // at a point is the one added below.
                    if (IsTemplate(relation)) continue;
                    ScenarioRelation scenarioRelation = scenarioRelationDao.Read(
                        relation.Identifier, caller.Host.Identifier, point);
                    if (scenarioRelation != null)
                    {
                        // Existing non-template relations keep their image id.
                        relationList.Add(scenarioRelation.ScenarioId, scenarioRelation.ScenarioImageId);
                    }
                }

                if (scenario != null)
                {
                    // The newly related scenario gets an empty image id.
                    relationList.Add(scenario.Identifier, Guid.Empty);
                }

                // Relate receives the whole set for this host and point.
                scenarioDao.Relate(caller.Host.Identifier, relationList, point);
            }

            private bool IsTemplate(Model.Scenario scenario)
            {
                // Bit-flag test: a scenario counts as a template when its Type includes the
                // Separate flag, even if other flags are also set.
                return (scenario.Type & ScenarioType.Separate) == ScenarioType.Separate;
            }

            private void CreateNetworkProfile()
            {
                // A null or empty array creates no machine profile and connects nothing.
                if (caller.NetworkProfiles == null) return;
                if (caller.NetworkProfiles.Length == 0) return;
                MachineProfile machineProfile = new MachineProfile();
                machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                foreach (NetworkProfile networkProfile in caller.NetworkProfiles)
                {
                    // Each profile is copied into a new object, so filtering traffic shaping
                    // affects the stored copy. Filtering it after Add still applies, because the
                    // list holds the same reference.
                    NetworkProfile singleProfile = new NetworkProfile();
                    singleProfile.Copy(networkProfile);
                    machineProfile.NetworkProfiles.Add(singleProfile);
                    Utility.FilterTrafficShaping(singleProfile);
                }

                // The new machine profile is created first, then its computer system profile is
                // connected to the host.
                machineProfileDao.Create(machineProfile);
                computerSystemProfileDao.Connect(caller.Host, machineProfile.ComputerSystemProfile);
            }

            private void CreateCustomProfile()
            {
                if (caller.CustomProfile == null) return;
                // A custom profile without an OS setting is rejected with an argument error naming
                // the OS setting.
                if (caller.CustomProfile.OsCustomSetting == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, Resource.OSSetting));
                }
                // An unnamed custom profile is created for this host; a named OS setting is only
                // connected.
                if (caller.CustomProfile.OsCustomSetting.NamedFlag == false)
                {
                    customProfileDao.Create(caller.CustomProfile);
                }
                osSettingDao.Connect(caller.Host.Identifier, caller.CustomProfile.OsCustomSetting);
            }

            private void ConnectServiceProfile()
            {
                ServiceProfile profile = serviceProfileDao.Read(caller.Host);
                // A host that already has a service profile keeps it, and the caller's profile is
                // ignored.
                if (profile != null) return;
                caller.ServiceProfile.ParentId = caller.Host.Identifier;
                // A missing start date defaults to the current UTC time before the profile is
                // created.
                if (caller.ServiceProfile.ServiceStartDate == null)
                {
                    caller.ServiceProfile.ServiceStartDate = DateTime.UtcNow;
                }
                serviceProfileDao.Create(caller.ServiceProfile);
            }
        }

        internal class SingleCreateActionOrderMakerFromTemplate : SingleCreateActionOrderMaker
        {
            internal SingleCreateActionOrderMakerFromTemplate(CreateEmptyVMWithProfile caller) : base(caller)
            {
            }

            /// <summary>
            /// Builds one order with index 0 that creates the machine in vmModel for the reloaded
            /// host; the host name is appended to its description in parentheses.
            /// </summary>
            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                machine.Name = caller.Host.HostName;
                ActionOrder order = ActionOrder.CreateMachineToGroupOrder(
                    Guid.Empty, 0, vmModel, machine, caller.Host, null, null, false, false, null);
                order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", caller.Host.HostName);
                actionOrders.Add(order);

                return actionOrders;
            }
        }

        internal class SingleCreateActionOrderMakerFromMachineProfile : SingleCreateActionOrderMaker
        {
            internal SingleCreateActionOrderMakerFromMachineProfile(CreateEmptyVMWithProfile caller) : base(caller)
            {
            }

            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                // Resolves the OS information from the requested code; it is passed into the
                // empty-machine order together with the image files.
                OsNameInformation osInfo = OsNames.GetOsInfoByCode(caller.OsCodeNumber);
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                machine.Name = caller.Host.HostName;
                ActionOrder order = ActionOrder.CreateEmptyMachineToGroupOrder(
                    Guid.Empty, 0, vmModel, machine, caller.Host, osInfo, null, null, null, caller.ImageFiles);
                order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", caller.Host.HostName);
                actionOrders.Add(order);

                return actionOrders;
            }
        }

        internal class SingleCreateActionOrderMakerFromLocalImport : SingleCreateActionOrderMaker
        {
            internal SingleCreateActionOrderMakerFromLocalImport(CreateEmptyVMWithProfile caller) : base(caller)
            {
            }

            /// <summary>
            /// Checks the directory contents for import, then prepares them with the requested
            /// extension, before any lock or transaction.
            /// </summary>
            protected sealed override void ValidateParameter()
            {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(caller.DirContents);
                DirectoryContentsUtility.CreateDirectoryContents(caller.DirContents, caller.Extension);
            }

            /// <summary>
            /// A single import order with index 0 and no upload ticket, carrying the prepared
            /// directory contents.
            /// </summary>
            protected override List<ActionOrder> CreateActionOrderList()
            {
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                machine.Name = caller.Host.HostName;
                ActionOrder order = ActionOrder.ImportMachineToGroupOrder(
                    Guid.Empty, 0, null, vmModel, machine, caller.Host, null, null, false, false, null, caller.DirContents);
                order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", caller.Host.HostName);
                actionOrders.Add(order);

                return actionOrders;
            }
        }

        internal class SingleCreateActionOrderMakerFromRemoteImport : SingleCreateActionOrderMaker
        {
            internal SingleCreateActionOrderMakerFromRemoteImport(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            /// <summary>
            /// Remote import checks the uploaded file contents instead of a directory.
            /// </summary>
            protected sealed override void ValidateParameter()
            {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(caller.FileContents);
            }

            /// <summary>
            /// Builds three chained orders. Upload has index 0. Import has index 1 and runs on
            /// Success of label "0". Cleanup has index 2 and runs once label "1" is Done, so the
            /// transferred file is cleaned up whether the import succeeded or failed.
            /// </summary>
            protected override List<ActionOrder> CreateActionOrderList()
            {
                ActionOrder actionOrder = null;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                // UploadFileOrder
                actionOrder = ActionOrder.UploadFileOrder(
                    Guid.Empty,
                    0,
                    caller.FileUploadTicket,
                    caller.Extension,
                    caller.FileContents,
                    null,
                    new ServerDefinition[] { caller.Host });
                actionOrders.Add(actionOrder);

                // ImportMachineToGroupOrder
                Machine machine = new Machine();
                machine.Name = caller.Host.HostName;

                actionOrder = ActionOrder.ImportMachineToGroupOrder(
                    Guid.Empty,
                    1,
                    caller.FileUploadTicket,
                    vmModel,
                    machine,
                    caller.Host,
                    null,
                    null,
                    false,
                    false,
                    null,
                    null);
                actionOrder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", caller.Host.HostName);
                actionOrder.Condition = PolicyActionCondition.Success.ToString();
                actionOrder.ConditionLabel = "0";
                actionOrders.Add(actionOrder);

                // CleanupTransferFileOrder
                // *1ノード以上の扱いとするのでNodeIndexは指定せず。
                actionOrder = ActionOrder.CleanupTransferFileOrder(
                    Guid.Empty,
                    2,
                    caller.FileUploadTicket);
                actionOrder.Condition = PolicyActionCondition.Done.ToString();
                actionOrder.ConditionLabel = "1";
                actionOrders.Add(actionOrder);

                return actionOrders;
            }
        }

        internal abstract class MultiCreateActionOrderMaker : CreateActionOrderMaker
        {
            /// <summary>
            /// Hosts created by PreCommitProcess inside the transaction; each later order is built
            /// from one of them.
            /// </summary>
            protected List<ServerDefinition> createdHostList;
            internal MultiCreateActionOrderMaker(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            protected sealed override void PreCommitProcess(ConfigurationManagement.Transaction session)
            {
                // Creating hosts is the only write on the multi path; the given host acts purely
                // as a pattern.
                createdHostList = CreateAutoCreatedHostList(session);
            }

            private List<ServerDefinition> CreateAutoCreatedHostList(ConfigurationManagement.Transaction session)
            {
                // The clone, not Host, gets AutoAssignFlag set, and it is what CreateHostInfo
                // receives.
                ServerDefinition clone = new ServerDefinition();
                clone.Copy(caller.Host);
                clone.AutoAssignFlag = true;

                MachineProfile copyMachineProfile = null;
                // A null or empty network profile array passes a null machine profile; otherwise
                // the profiles themselves are added to one new machine profile.
                if (caller.NetworkProfiles != null && caller.NetworkProfiles.Length > 0)
                {
                    copyMachineProfile = new MachineProfile();
                    copyMachineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                    Array.ForEach(caller.NetworkProfiles, copyMachineProfile.NetworkProfiles.Add);
                }

                // The host code map from CreateHostInfo is not used after the call.
                Dictionary<string, string> hostCode;
                return HostUtility.CreateHostInfo(
                    session, caller.GroupId, clone, caller.HostCount, null,
                    caller.Tag, templateModel, copyMachineProfile, caller.CustomProfile, caller.ServiceProfile, out hostCode);
            }
        }

        internal class MultiCreateActionOrderMakerFromTemplate : MultiCreateActionOrderMaker
        {
            internal MultiCreateActionOrderMakerFromTemplate(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            /// <summary>
            /// One order per created host, indexed in list order. Example: with 3 created hosts the
            /// indexes are 0, 1 and 2, and an empty list gives no orders.
            /// </summary>
            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                int index = 0;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                foreach (ServerDefinition host in createdHostList)
                {
                    // A new Machine is made for every host, so each order gets its own name.
                    machine = new Machine();
                    machine.Name = host.HostName;
                    ActionOrder order = ActionOrder.CreateMachineToGroupOrder(
                        Guid.Empty, index, vmModel, machine, host, null, null, false, false, null);
                    order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", host.HostName);
                    actionOrders.Add(order);
                    index++;
                }

                return actionOrders;
            }
        }

        internal class MultiCreateActionOrderMakerFromMachineProfile : MultiCreateActionOrderMaker
        {
            internal MultiCreateActionOrderMakerFromMachineProfile(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                // The OS information is resolved once and shared by every order.
                OsNameInformation osInfo = OsNames.GetOsInfoByCode(caller.OsCodeNumber);
                int index = 0;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                foreach (ServerDefinition host in createdHostList)
                {
                    machine = new Machine();
                    machine.Name = host.HostName;
                    ActionOrder order = ActionOrder.CreateEmptyMachineToGroupOrder(
                        Guid.Empty, index, vmModel, machine, host, osInfo, null, null, null, caller.ImageFiles);
                    order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", host.HostName);
                    actionOrders.Add(order);
                    index++;
                }

                return actionOrders;
            }
        }

        internal class MultiCreateActionOrderMakerFromLocalImport : MultiCreateActionOrderMaker
        {
            internal MultiCreateActionOrderMakerFromLocalImport(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            /// <summary>
            /// Same checks and preparation as the single local import, done once for all hosts.
            /// </summary>
            protected sealed override void ValidateParameter()
            {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(caller.DirContents);
                DirectoryContentsUtility.CreateDirectoryContents(caller.DirContents, caller.Extension);
            }

            /// <summary>
            /// One import order per created host sharing the same directory contents, with indexes
            /// from 0 and no upload ticket.
            /// </summary>
            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                int index = 0;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                Machine machine = new Machine();
                foreach (ServerDefinition host in createdHostList)
                {
                    machine = new Machine();
                    machine.Name = host.HostName;
                    ActionOrder order = ActionOrder.ImportMachineToGroupOrder(
                        Guid.Empty, index, null, vmModel, machine, host, null, null, false, false, null, caller.DirContents);
                    order.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", host.HostName);
                    actionOrders.Add(order);
                    index++;
                }

                return actionOrders;
            }
        }

        internal class MultiCreateActionOrderMakerFromRemoteImport : MultiCreateActionOrderMaker
        {
            internal MultiCreateActionOrderMakerFromRemoteImport(CreateEmptyVMWithProfile caller)
                : base(caller)
            {
            }

            protected sealed override void ValidateParameter()
            {
                base.ValidateParameter();
                // The file contents are checked once, since one upload serves every host.
                DirectoryContentsUtility.CheckForImport(caller.FileContents);
            }

            /// <summary>
            /// Example with 2 hosts: upload is index 0 for both hosts. The imports are indexes 1
            /// and 2, each waiting for Success of label "0". Cleanup is index 3 and waits for label
            /// "2", the last import, to be Done. With no hosts the result is upload 0 and cleanup
            /// 1, waiting on label "0".
            /// </summary>
            protected sealed override List<ActionOrder> CreateActionOrderList()
            {
                int index = 0;
                ActionOrder actionOrder = null;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                // UploadFileOrder
                actionOrder = ActionOrder.UploadFileOrder(
                    Guid.Empty,
                    index,
                    caller.FileUploadTicket,
                    caller.Extension,
                    caller.FileContents,
                    null,
                    createdHostList.ToArray());
                actionOrders.Add(actionOrder);
                index++;

                // ImportMachineToGroupOrder
                Machine machine = new Machine();
                foreach (ServerDefinition host in createdHostList)
                {
                    machine = new Machine();
                    machine.Name = host.HostName;

                    actionOrder = ActionOrder.ImportMachineToGroupOrder(
                        Guid.Empty,
                        index,
                        caller.FileUploadTicket,
                        vmModel,
                        machine,
                        host,
                        null,
                        null,
                        false,
                        false,
                        null,
                        null);
                    actionOrder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", host.HostName);
                    // Every import depends only on the upload, not on the other imports.
                    actionOrder.Condition = PolicyActionCondition.Success.ToString();
                    actionOrder.ConditionLabel = "0";
                    actionOrders.Add(actionOrder);
                    index++;
                }

                // CleanupTransferFileOrder
                // *1ノード以上の扱いとするのでNodeIndexは指定せず。
                actionOrder = ActionOrder.CleanupTransferFileOrder(
                    Guid.Empty,
                    index,
                    caller.FileUploadTicket);
                actionOrder.Condition = PolicyActionCondition.Done.ToString();
                // index - 1 is the index of the last order added before cleanup, so cleanup waits
                // for the final import, or for the upload when there were no hosts.
                actionOrder.ConditionLabel = (index - 1).ToString();
                actionOrders.Add(actionOrder);

                return actionOrders;
            }
        }

        #endregion
    }
}
