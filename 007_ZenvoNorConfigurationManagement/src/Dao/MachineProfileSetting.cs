/*
 * Builds lists of Model.MachineProfileSetting by walking server groups and computer system
 * profiles through sibling DAOs taken from one Transaction, and asking the MachineProfile DAO for
 * the profile of each one. Public Enumerate methods create a fresh list, pass it to private Set
 * helpers that only append to it, and return it. Methods that chain several helpers produce one
 * list whose order follows the call order. Entries built from a server group also carry that group
 * and its full path with backslashes turned into slashes; entries built from named computer system
 * profiles carry only the MachineProfile. Each enumeration method turns a SqlException into a
 * DataAccessException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Data;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// supplies the access methods for MachineProfileSetting.
    /// </summary>
    [HasAdapter(false)]
    public class MachineProfileSetting
    {
        /// <summary>
        /// Set only by the constructor and used by each helper to obtain the ServerGroup,
        /// MachineProfile and ComputerSystemProfile DAOs through GetDao, so all lookups share this
        /// one transaction.
        /// </summary>
        private Transaction m_Session;

        /// <summary>
        /// Get a Management.MasterData.Dao.Transaction object that is the object of
        /// the current instance.
        /// </summary>
        private Transaction Session
        {
            get { return m_Session; }
        }

        /// <summary>
        /// A Boolean field starts as false, so ExtendedParameterDao returns null until a caller
        /// sets the flag to true.
        /// </summary>
        protected Boolean m_ExtendedParameterFlag;
        /// <summary>
        /// ExtendedParameterDaoを参照するかどうか
        /// </summary>
        public virtual Boolean ExtendedParameterFlag
        {
            get { return m_ExtendedParameterFlag; }
            set { m_ExtendedParameterFlag = value; }
        }
        /// <summary>
        /// ExtendedParameterのDaoへの参照を取得します。(EntityClass用)
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // Callers must handle null here, because the DAO is fetched from the session only
                // while the flag is on.
                if (!ExtendedParameterFlag) { return null; }
                return this.Session.GetDao<ExtendedParameter>();
            }
        }

        /// <summary>
        /// Initializes a new instance of the MachineProfileSetting class.
        /// この処理はAPから呼び出されますので存在を変更したり削除したりしないでください。
        /// </summary>
        /// <param name="session">An initialized Management.MasterData.Dao.Transaction object.</param>
        internal MachineProfileSetting(Transaction session)
        {
            // The session is stored without a check; a null session fails only later, when a
            // method first calls GetDao on it.
            this.m_Session = session;
        }

        /// <summary>
        /// Enumerate Machine Profile
        /// </summary>
        /// <returns>An IEnumerable object of MachineProfile.</returns>
        /// <remarks>
        /// This method is called by the Web Services Interface through the adaptor.
        /// Do not change the content or delete the method.
        /// </remarks>
        public IEnumerable<Model.MachineProfileSetting> Enumerate()
        {
            try
            {
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();
                // The list is filled tenant by tenant, in the order that EnumerateTenantGroup
                // yields the tenant groups.
                this.SetMachineProfileAll(lists);
                return lists;
            }
            catch (SqlException e)
            {
                // The wrapper keeps the original exception together with its SQL error number and
                // message, and adds the name of the failing method.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// get All Record in MachineProfile Table
        /// </summary>
        private void SetMachineProfileAll(List<Model.MachineProfileSetting> lists)
        {
            try
            {
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                // テナントDaoの取得(SSCniiではテナント機能はありませんが、将来に備えて残しておきます)
                ServerGroup serverGroupAdapter = this.Session.GetDao<ServerGroup>();

                // テナント内のテナント配下を取得しリストに追加
                foreach (Model.ServerGroup tenant in serverGroupAdapter.EnumerateTenantGroup())
                {
                    // Each tenant goes through the public EnumerateProfileInGroup, so it gets the
                    // same null check and its own temporary list, whose entries are then copied
                    // into the shared list; only SqlException is caught here, so a
                    // DataAccessException raised inside passes through unchanged.
                    foreach (Model.MachineProfileSetting setting in this.EnumerateProfileInGroup(tenant))
                    { lists.Add(setting); }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// Enumerate Machine Profile in to ServerGroup
        /// </summary>
        /// <param name="model">対象のサーバグループ</param>
        /// <returns>An IEnumerable object of MachineProfile.</returns>
        /// <remarks>
        /// This method is called by the Web Services Interface through the adaptor.
        /// Do not change the content or delete the method.
        /// </remarks>
        public IEnumerable<Model.MachineProfileSetting> EnumerateProfileInGroup(Model.ServerGroup model)
        {
            try
            {
                // The argument is checked before any DAO or database call is made.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();
                // Only VM model groups returned for this group's Identifier are added, each with
                // its ServerGroup and FullPath set.
                this.SetMachineProfileSettingByGroup(model,lists);
                return lists;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// get All Record in MachineProfile Table
        /// </summary>
        /// <param name="model">対象のサーバグループ</param>
        private void SetMachineProfileSettingByGroup(Model.ServerGroup model, List<Model.MachineProfileSetting> lists)
        {
            try
            {
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                // テナントDaoの取得(SSCniiではテナント機能はありませんが、将来に備えて残しておきます)
                ServerGroup serverGroupAdapter = this.Session.GetDao<ServerGroup>();
                string path = null;
                Model.MachineProfile profile;
                Model.ServerGroup vmModelGroup;
                Model.MachineProfileSetting setting;

                // The enumeration yields only ids, so each group is read again; an id whose group
                // can't be read (Read returns null) adds no entry.
                foreach (Guid vmModelGroupId in serverGroupAdapter.EnumerateVmModelGroupInParent(model.Identifier))
                {
                    profile = new Model.MachineProfile();
                    vmModelGroup = serverGroupAdapter.Read(vmModelGroupId);
                    if (vmModelGroup != null)
                    {
                        // A group that has no machine profile (null) is skipped, so the list can
                        // hold fewer entries than there are child group ids.
                        profile = machineProfileAdapter.GetMachineProfile(vmModelGroup);
                        if (profile != null)
                        {
                            setting = new Model.MachineProfileSetting();
                            setting.ServerGroup = new Model.ServerGroup();
                            setting.ServerGroup = vmModelGroup;

                            // A null path stays null; otherwise every backslash becomes a slash,
                            // so a path such as A\B\C is stored as A/B/C.
                            path = serverGroupAdapter.GetFullPath(vmModelGroup);
                            if (path != null)
                            { path = path.Replace('\\', '/'); }
                            setting.FullPath = path;

                            setting.MachineProfile = new Model.MachineProfile();
                            setting.MachineProfile.ComputerSystemProfile = new Model.ComputerSystemProfile();
                            setting.MachineProfile = profile;

                            // Entries are appended in the order the child group ids are
                            // enumerated, after anything the caller already put in the list.
                            lists.Add(setting);
                        }
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 最終プロファイルセットを取得する。
        /// </summary>
        /// <returns>名前付き計算機仕様のプロファイル設定の一覧。</returns>
        public IEnumerable<Model.MachineProfileSetting> EnumerateNamedMachineProfile()
        {
            try
            {
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();

                // Only named profiles are added here; these entries leave ServerGroup and FullPath
                // unset, so consumers must not depend on them.
                this.SetNamedMachineProfileOnly(lists);
                return lists;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 最終プロファイルセットを取得する。
        /// </summary>
        private void SetNamedMachineProfileOnly(List<Model.MachineProfileSetting> lists)
        {
            try
            {
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                ComputerSystemProfile computerSystemProfileAdapter = this.Session.GetDao<ComputerSystemProfile>();
                Model.MachineProfile model;
                Model.MachineProfileSetting setting;

                // Each named ComputerSystemProfile is resolved to its MachineProfile through the
                // GetMachineProfile overload that takes a profile rather than a server group.
                foreach (Model.ComputerSystemProfile profile in computerSystemProfileAdapter.EnumerateNamedMachineProfile())
                {
                    model = new Model.MachineProfile();
                    model = machineProfileAdapter.GetMachineProfile(profile);
                    // A profile that can't be resolved produces no entry; it does not raise an
                    // error.
                    if (model != null)
                    {
                        setting = new Model.MachineProfileSetting();
                        setting.MachineProfile = new Model.MachineProfile();
                        setting.MachineProfile = model;
                        lists.Add(setting);
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }


        /// <summary>
        /// Enumerate Machine Profile in to VmModelGroup
        /// </summary>
        /// <returns>An IEnumerable object of MachineProfile.</returns>
        /// <remarks>
        /// TALTANOR3.5ではVMモデルは計算機仕様のみとなるため未使用となったメソッド。
        /// ただ、3.0u2対応のシェルなどとの要望があれば順次使用するようにしなければならない。
        /// </remarks>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public IEnumerable<Model.MachineProfileSetting> EnumerateProfileInVmModel()
        {
            try
            {
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();
                // Unlike EnumerateProfileInGroup, this collects VM model groups of any parent,
                // with no argument to filter by.
                this.SetVmModelProfile(lists);
                return lists;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// get All Record in MachineProfile Table
        /// </summary>
        private void SetVmModelProfile(List<Model.MachineProfileSetting> lists)
        {
            try
            {
                ServerGroup serverGroupAdapter = this.Session.GetDao<ServerGroup>();
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                ComputerSystemProfile computerSystemProfileAdapter = this.Session.GetDao<ComputerSystemProfile>();
                string path = null;
                Model.MachineProfile profileModel;
                Model.MachineProfileSetting setting;

                // Enumerate(ServerGroupType.VmModel) returns group models directly, so no second
                // Read per id is needed, unlike SetMachineProfileSettingByGroup.
                foreach (Model.ServerGroup dbSetting in serverGroupAdapter.Enumerate(ServerGroupType.VmModel))
                {
                    profileModel = new Model.MachineProfile();
                    profileModel = machineProfileAdapter.GetMachineProfile(dbSetting);
                    if (profileModel != null)
                    {
                        setting = new Model.MachineProfileSetting();
                        setting.ServerGroup = new Model.ServerGroup();
                        setting.ServerGroup = dbSetting;

                        // The same path rule as for groups applies: null stays null and
                        // backslashes become slashes.
                        path = serverGroupAdapter.GetFullPath(dbSetting);
                        if (path != null)
                        {
                            path = path.Replace('\\', '/');
                        }
                        setting.FullPath = path;

                        setting.MachineProfile = new Model.MachineProfile();
                        setting.MachineProfile.ComputerSystemProfile = new Model.ComputerSystemProfile();
                        setting.MachineProfile = profileModel;
                        lists.Add(setting);
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 最終プロファイルセットを取得する。
        /// TALTANOR3.5ではVMモデルは廃止されたが、機能としては生かしているためVMモデルに所属する計算機仕様が
        /// DHCPサーバ等から識別できるように機能としては残しています。
        /// </summary>
        /// <returns>名前付き計算機仕様とVMモデルのプロファイル設定の一覧。</returns>
        public IEnumerable<Model.MachineProfileSetting> EnumerateNamedAndVmModelProfile()
        {
            try
            {
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();
                // Named profiles are appended first and VM model profiles after them; with 2 named
                // and 3 VM model results the list holds 5 entries, and the first 2 have no
                // ServerGroup.
                this.SetNamedMachineProfileOnly(lists);
                // Entries are not merged, so a profile reachable both by name and through a VM
                // model group appears twice.
                this.SetVmModelProfile(lists);
                return lists;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }


        /// <summary>
        /// Enumerate Machine Profile in to TenantGroup
        /// </summary>
        /// <param name="model">対象のサーバグループ</param>
        /// <returns>An IEnumerable object of MachineProfileSetting.</returns>
        public IEnumerable<Model.MachineProfileSetting> EnumerateProfileInTenantGroup(Model.ServerGroup model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                List<Model.MachineProfileSetting> lists = new List<Model.MachineProfileSetting>();
                // Shared named profiles are added before the tenant is looked up, so the result
                // can still hold entries when no tenant is found for the group.
                this.SetSharedNamedMachineProfile(lists);
                Model.ServerGroup templateSrvGrp = null;
                Guid groupId = Guid.Empty;
                ServerGroup serverGroupAdapter = this.Session.GetDao<ServerGroup>();
                // The query asks the database function for the groups tied to the given id, sorted
                // by ParentGroupId; only the first column of each row is read, as a group id.
                const String query = "SELECT * FROM dbo.FN_EnumerateParentGroup(@GroupId) ORDER BY ParentGroupId";
                SqlCommand command = Utility.CreateCommand(this.Session, query);
                // The GUID parameter is 16 bytes, and its value is set by index because it is the
                // only parameter.
                command.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, 16);
                command.Parameters[0].Value = model.Identifier;

                // テナントのサーバグループを取得する。
                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    // The rows are scanned in the query's order until a readable group with
                    // SubType Tenant turns up, so if several tenants are returned the first one
                    // wins.
                    while (reader.Read())
                    {
                        groupId = reader.GetGuid(0);
                        Model.ServerGroup srvGrp = serverGroupAdapter.Read(groupId);
                        if (srvGrp != null && srvGrp.SubType == ServerGroupSubType.Tenant)
                        {
                            templateSrvGrp = new Model.ServerGroup();
                            templateSrvGrp = srvGrp;
                            // The loop breaks after the first tenant, and the reader is closed
                            // when the using block ends, before the follow-up queries below run on
                            // the same session.
                            break;
                        }
                    }
                }

                // テナントが取得できなかったら、プロファイルなし。
                if (templateSrvGrp != null)
                {
                    // 通常のサーバグループ配下を取得（つまりテナント配下）
                    this.SetMachineProfileSettingByGroup(templateSrvGrp, lists);

                    // テナントに帰属させられる計算機仕様を取得
                    this.SetByTenantId(templateSrvGrp, lists);
                }
                // Order of the result is shared named profiles, then VM model groups under the
                // tenant, then profiles assigned to the tenant; if no tenant was found, only the
                // shared entries are returned.
                return lists;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 共有の名前付き計算機仕様の最終プロファイルを取得する。
        /// </summary>
        /// <param name="lists">取得結果を追加するリスト</param>
        private void SetSharedNamedMachineProfile(List<Model.MachineProfileSetting> lists)
        {
            try
            {
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                ComputerSystemProfile computerSystemProfileAdapter =
                    this.Session.GetDao<ComputerSystemProfile>();
                Model.MachineProfile model;
                Model.MachineProfileSetting setting;

                // Each shared named ComputerSystemProfile becomes an entry that holds only its
                // resolved MachineProfile, and profiles that resolve to null are dropped.
                foreach (Model.ComputerSystemProfile profile in computerSystemProfileAdapter.EnumerateSharedNamedMachineProfile())
                {
                    model = machineProfileAdapter.GetMachineProfile(profile);
                    if (model != null)
                    {
                        setting = new Model.MachineProfileSetting();
                        setting.MachineProfile = new Model.MachineProfile();
                        setting.MachineProfile = model;
                        lists.Add(setting);
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 指定したテナントに含まれる計算機仕様を取得し、最終プロファイルを取得する。
        /// </summary>
        /// <param name="model">対象のテナント</param>
        /// <param name="lists">取得結果を追加するリスト</param>
        private void SetByTenantId(Model.ServerGroup model, List<Model.MachineProfileSetting> lists)
        {
            try
            {
                MachineProfile machineProfileAdapter = this.Session.GetDao<MachineProfile>();
                ComputerSystemProfile computerSystemProfileAdapter = this.Session.GetDao<ComputerSystemProfile>();
                Model.MachineProfile profile;
                Model.MachineProfileSetting setting;

                // Profiles are looked up through the tenant model with ResourcePoolType.Tenant,
                // and each one is resolved the same way as the named profiles, with a null result
                // skipped.
                foreach (Model.ComputerSystemProfile cs in computerSystemProfileAdapter.EnumerateInTenant(model, ResourcePoolType.Tenant))
                {
                    // These entries, like the named-profile ones, carry no ServerGroup or
                    // FullPath, even though they belong to a tenant group.
                    profile = machineProfileAdapter.GetMachineProfile(cs);
                    if (profile != null)
                    {
                        setting = new Model.MachineProfileSetting();
                        setting.MachineProfile = new Model.MachineProfile();
                        setting.MachineProfile = profile;
                        lists.Add(setting);
                    }
                }
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }
    }
}
