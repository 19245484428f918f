/*
 * Reads and writes manager records through the TBL_ManagerTableAdapter taken from the session, and
 * keeps the links between managers and their targets through the ManagerRelation Dao of the same
 * session. Most public methods wrap their null checks and adapter call in a delegate and pass it
 * to an inherited helper: ReadModel, EnumerateModel, ModifyModel, EnumerateType or GetType.
 * Delete, Connect and Disconnect coordinate with the RoleRelation and ManagerRelation Daos.
 * GetVMServerInfo and the DPM lookups instead run SQL directly through Utility against
 * TBL_ManagerRelation or VIEW_MachineWithManager. The two public DPM methods convert SqlException
 * into DataAccessException themselves. Every query casts TableAdapter back to the manager adapter
 * that the constructor assigns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.ManagerTableAdapters;
using Server = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 管理/監視サーバDao
    /// </summary>
    public class Manager :
        Element<ZenvoNor.Model.Manager>
    {

        /// <summary>
        /// 仮想マシンサーバ展開ロールチェック用
        /// </summary>
        private const string VMServerMachineRoleType = "vmsmachine";

        /// <summary>
        /// 構築に使用する値のセットアップを行います
        /// </summary>
        /// <param name="session">クラスインスタンスが所属するセッション</param>
        internal Manager(Transaction session)
            : base(session)
        {

            // Every query method below casts TableAdapter back to TBL_ManagerTableAdapter, so this
            // must stay the manager adapter from the same session that owns this Dao.
            TableAdapter = session.GetAdapter<TBL_ManagerTableAdapter>();
            ExtendedParameterFlag = true;
        }

        /// <summary>
        /// 指定されたデータを更新を行います
        /// </summary>
        /// <param name="model">対象のデータ</param>
        /// <param name="updatePassword">資格情報の更新を行うか</param>
        public void Update(ZenvoNor.Model.Manager model, bool updatePassword)
        {
            // Forwards to the inherited UpdateAcceptPassword with the caller's flag unchanged, so
            // the caller decides whether the password is part of the update.
            UpdateAcceptPassword(model, updatePassword);
        }

        /// <summary>
        /// 管理サーバを削除します。
        /// </summary>
        /// <param name="model">削除する対象</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> が null 参照です</exception>
        public override void Delete(ZenvoNor.Model.Manager model)
        {
            // The null check comes before ModifyModel, so a null model throws before any relation
            // row is touched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Dependent rows are cleared inside one ModifyModel call before base.Delete removes
            // the manager itself. The order is the role relation, then the manager relations, then
            // the manager row.
            ModifyModel(
                delegate
                {
                    // Guid.Empty marks a manager with no installation machine recorded. Only when
                    // a machine id is present is that machine's role entry of type vmsmachine
                    // removed.
                    if (model.InstalledMachineId != Guid.Empty)
                    {
                        RoleRelation roleRelationDao = Session.GetDao<RoleRelation>();
                        roleRelationDao.Delete(model.InstalledMachineId, Manager.VMServerMachineRoleType);
                    }

                    // 管理サーバ(model)から監視する機器、エージェントの情報を削除
                    ManagerRelation managerRelationDao = Session.GetDao<ManagerRelation>();
                    // DeleteRelated removes rows where this manager's Identifier is on either the
                    // manager side or the target side, so links in both directions go before the
                    // row itself.
                    managerRelationDao.DeleteRelated(model.Identifier);
                });

            // 通常の削除処理を行います.
            base.Delete(model);
        }

        /// <summary>
        /// 物理グループに含まれる機器を取得します
        /// </summary>
        /// <param name="model">取得対象</param>
        /// <returns>物理グループに追加された機器</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.PhysicalGroup model)
        {
            // The PhysicalGroup, Scenario, NetworkDevice, DiskArray, DeviceVlan and
            // VirtualTenantNetwork overloads all issue the same EnumerateByTargetId query with the
            // model's Identifier. They differ only in the parameter type they accept.
            return EnumerateModel<Model.Manager>(
                delegate
                {
                    // The null check sits inside the delegate, so it runs when EnumerateModel
                    // invokes the delegate, not on entry to this method.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// 物理グループに含まれる機器を取得します
        /// </summary>
        /// <param name="model">取得対象</param>
        /// <param name="managerType">取得にする機器種別</param>
        /// <returns>物理グループに追加された機器</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.PhysicalGroup model, ZenvoNor.ManagerType managerType)
        {
            return EnumerateModel<Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // This is the same target-id lookup as the overload above, narrowed by
                    // managerType in the adapter query.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier, managerType);
                });
        }

        /// <summary>
        /// サーバに対して関連づけられている管理/監視のデータを取得します
        /// </summary>
        /// <param name="model">取得対象</param>
        /// <returns>サーバに関連づけられている管理/監視サーバ</returns>
        public IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Machine model)
        {
            return EnumerateModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // The Machine overloads call the adapter's Enumerate(Machine) rather than the
                    // target-id lookup, so the whole model is handed over instead of only its
                    // Identifier.
                    return ((TBL_ManagerTableAdapter)TableAdapter).Enumerate(model);
                });
        }

        /// <summary>
        /// サーバに対して関連づけられている管理/監視のデータを取得します
        /// </summary>
        /// <param name="model">取得対象</param>
        /// <param name="managerType">取得にする機器種別</param>
        /// <returns>サーバに関連づけられている管理/監視サーバ</returns>
        public IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Machine model, ZenvoNor.ManagerType managerType)
        {
            return EnumerateModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_ManagerTableAdapter)TableAdapter).Enumerate(model, managerType);
                });
        }

        /// <summary>
        /// マネージャのデータをURLで検索します
        /// </summary>
        /// <param name="findUrl">検索するURL</param>
        /// <returns>指定したURLで登録されているマネージャ情報</returns>
        public ZenvoNor.Model.Manager Find(Uri findUrl)
        {
            return ReadModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), findUrl, "findUrl");
                    // The lookup uses the full Uri, and a null findUrl is rejected before the
                    // adapter is called.
                    return ((TBL_ManagerTableAdapter)TableAdapter).FindByUrl(findUrl);
                });
        }

        /// <summary>
        /// マネージャのデータをホスト名で検索します
        /// </summary>
        /// <param name="hostName">検索するホスト名</param>
        /// <param name="portNo">ポート番号を指定します</param>
        /// <returns>指定したホスト名で登録されているマネージャ情報</returns>
        public ZenvoNor.Model.Manager Find(string hostName, int portNo)
        {
            return ReadModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), hostName, "hostName");
                    // Host name and port both go to the adapter. Only hostName is null-checked,
                    // because portNo is a value type.
                    return ((TBL_ManagerTableAdapter)TableAdapter).FindByHostinfo(hostName, portNo);
                });
        }

        /// <summary>
        /// マネージャのデータをホスト名と資源の種別で検索します (VmServer: FixedValue.VMServers の種別のマネージャ)
        /// </summary>
        /// <param name="hostName">検索するホスト名</param>
        /// <param name="resourceType">検索する資源の種別</param>
        /// <returns>指定したホスト名で登録されているマネージャ情報</returns>
        public ZenvoNor.Model.Manager Find(string hostName, ResourceType resourceType)
        {
            return ReadModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), hostName, "hostName");
                    // Only ResourceType.VmServer is accepted, and any other value throws
                    // ArgumentOutOfRangeException before a query runs. The search is then limited
                    // to the manager types listed in FixedValue.VMServers.
                    if (resourceType != ResourceType.VmServer)
                    {
                        throw new ArgumentOutOfRangeException("resourceType", resourceType, null);
                    }
                    return ((TBL_ManagerTableAdapter)TableAdapter).FindByHostName(hostName, FixedValue.VMServers);
                });
        }

        /// <summary>
        /// 運用シナリオに登録されているマネージャを取得します
        /// </summary>
        /// <param name="model">取得元となる運用シナリオ</param>
        /// <returns>取得したマネージャのリスト</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.Scenario model)
        {
            return EnumerateModel<Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// 指定管理サーバと親となる監視サーバを関連づけます
        /// </summary>
        /// <param name="model">関連づける管理サーバ</param>
        /// <param name="list">関連づけられる親となる監視サーバのリスト</param>
        public void Connect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.Manager> list)
        {
            // All relations for the list are created inside a single ModifyModel call. An empty
            // list passes the checks and creates nothing.
            ModifyModel(
                delegate
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                    // 管理サーバと監視サーバの関連情報を追加します
                    ManagerRelation managerRelationDao = Session.GetDao<ManagerRelation>();
                    foreach (ZenvoNor.Model.Manager manager in list)
                    {
                        // Each relation puts model's Identifier in the first position and the list
                        // entry's Identifier in the second, the same order GetManagementKey uses
                        // when reading. The management key starts as an empty string.
                        ZenvoNor.Model.ManagerRelation managerRelation
                            = new ZenvoNor.Model.ManagerRelation(model.Identifier, manager.Identifier, string.Empty);
                        managerRelationDao.Create(managerRelation);
                    }
                });
        }

        /// <summary>
        /// マネージャの関連を解除します
        /// </summary>
        /// <param name="model">解除する元のマネージャ</param>
        /// <param name="list">関連を解除するマネージャ</param>
        public void Disconnect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.Manager> list)
        {
            ModifyModel(
                delegate
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                    // 管理サーバと監視サーバの関連情報を削除します
                    ManagerRelation managerRelationDao = Session.GetDao<ManagerRelation>();
                    foreach (ZenvoNor.Model.Manager manager in list)
                    {
                        ZenvoNor.Model.ManagerRelation managerRelation
                            = new ZenvoNor.Model.ManagerRelation(model.Identifier, manager.Identifier, string.Empty);
                        // DeleteWithReverse is used instead of a plain delete, so the pair is
                        // removed in both directions and not only in the order Connect created it.
                        managerRelationDao.DeleteWithReverse(managerRelation);
                    }
                });
        }

        /// <summary>
        /// インストール対象の選択マシンにインストールされる監視マネージャを検索します
        /// </summary>
        /// <param name="model">インストール対象の機器</param>
        /// <returns>指定した機器にインストールされているマネージャ情報</returns>
        public ZenvoNor.Model.Manager Find(Model.Machine model)
        {
            return ReadModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // An empty Identifier returns null at once, without querying the adapter.
                    if (model.Identifier == Guid.Empty)
                    {
                        return null;
                    }

                    // The adapter receives the whole machine model and looks up the manager
                    // recorded as installed on it.
                    return ((TBL_ManagerTableAdapter)TableAdapter).FindByInstalledMachine(model);
                });
        }

        /// <summary>
        /// 指定された管理/監視サーバに登録されている、管理/監視サーバを取得します
        /// </summary>
        /// <param name="model">機器のデータ</param>
        /// <returns>指定された管理/監視サーバに登録されているマネージャ情報</returns>
        public IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Manager model)
        {
            return EnumerateModel<ZenvoNor.Model.Manager>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // This passes the manager model to the adapter's Enumerate(Manager) overload,
                    // which is a different query from the target-id lookup.
                    return ((TBL_ManagerTableAdapter)TableAdapter).Enumerate(model);
                });
        }

        /// <summary>
        /// 管理サーバの管理キーを取得します
        /// </summary>
        /// <param name="model">指定したい管理サーバ</param>
        /// <param name="targetId">指定したい管理対象サーバ</param>
        /// <returns>設定された管理/監視取得します</returns>
        /// <remarks>TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください</remarks>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public string GetManagementKey(Model.Manager model, Guid targetId)
        {
            return GetType<String>(
                delegate
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    ManagerRelation managerRelationDao = Session.GetDao<ManagerRelation>();

                    // 管理サーバと対象サーバの関連情報でインスタンスを取得する
                    ZenvoNor.Model.ManagerRelation managerRelation
                        = managerRelationDao.Read(model.Identifier, targetId);
                    // A missing relation for the (model.Identifier, targetId) pair returns null
                    // instead of throwing.
                    if (managerRelation == null)
                    {
                        return null;
                    }

                    // 取得したインスタンスが保持する管理キーを返却する
                    return managerRelation.ManagementKey;
                });
        }

        /// <summary>
        /// 管理サーバの管理キーを設定します
        /// </summary>
        /// <param name="model">指定したい管理サーバ</param>
        /// <param name="targetId">指定したい管理対象サーバ</param>
        /// <param name="managementKey">設定値</param>
        /// <remarks>TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください</remarks>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public void SetManagementKey(Model.Manager model, Guid targetId, string managementKey)
        {
            ModifyModel(
                delegate
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    // managementKey is null-checked, so this method can change a key but cannot
                    // set it to null.
                    Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");

                    ManagerRelation managerRelationDao = Session.GetDao<ManagerRelation>();

                    // 管理サーバと対象サーバの関連情報でインスタンスを取得する
                    ZenvoNor.Model.ManagerRelation managerRelation
                        = new ZenvoNor.Model.ManagerRelation(model.Identifier, targetId, managementKey);

                    // 取得した管理キーにnull以外の値を設定して登録する
                    managerRelationDao.Update(managerRelation);
                });
        }

        /// <summary>
        /// 指定したネットワーク機器を監視している監視サーバの情報を列挙します
        /// </summary>
        /// <param name="model">ネットワーク機器情報</param>
        /// <returns>指定したネットワーク機器を監視している管理サーバの情報</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.NetworkDevice model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// 指定したディスクアレイを監視している管理サーバの情報を列挙します
        /// </summary>
        /// <param name="model">ディスクアレイ情報</param>
        /// <returns>指定したディスクアレイを監視している管理サーバの情報</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.DiskArray model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// VMサーバの情報を取得します
        /// </summary>
        /// <param name="model">取得条件情報</param>
        /// <returns>VMサーバの情報</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> が null 参照です</exception>
        public ZenvoNor.Model.Manager GetVMServer(ZenvoNor.Model.Machine model)
        {
            return ReadModel<ZenvoNor.Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The adapter's GetVMServer takes the machine model and yields a single
                    // manager or null through ReadModel.
                    return ((TBL_ManagerTableAdapter)TableAdapter).GetVMServer(model);
                });
        }

        /// <summary>
        /// 引数のデバイスの種別に合わせて管理サーバ情報を取得する
        /// </summary>
        /// <param name="managerType">対象となる管理サーバ種別</param>
        /// <returns>デバイスの種別に一致する管理サーバ一覧</returns>
        public IEnumerable<Model.Manager> Enumerate(ManagerType managerType)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // There is no null check because managerType is an enum value type.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByManagerType(managerType);
                });
        }

        /// <summary>
        /// 引数の管理サーバ方式に合わせた管理/監視サーバ情報を取得する
        /// </summary>
        /// <param name="model">対象となる管理サーバ</param>
        /// <returns>管理サーバ一覧</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> が null 参照です</exception>
        public IEnumerable<Model.Manager> EnumerateByTopManager(Model.Manager model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The adapter receives the whole manager model, and its EnumerateByTopManager
                    // query decides which managers belong under it.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTopManager(model);
                });
        }

        /// <summary>
        /// 指定したサーバにぶら下がっているVMサーバの情報を列挙します
        /// </summary>
        /// <remarks>共通機能詳細設計書の7.4.1.8章の要件に基づいて設計</remarks>
        /// <param name="model">仮想サーバ情報</param>
        /// <returns>VMサーバー一覧</returns>
        public IEnumerable<Model.Manager> EnumerateVMServer(Model.Manager model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The adapter's EnumerateVMServer query receives the whole manager model and
                    // returns the VM servers under it.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateVMServer(model);
                });
        }

        /// <summary>
        /// DBからデータを取得しディクショナリ配列に返します
        /// </summary>
        /// <returns>VMサーバ一覧(KEY:VMSの機器ID、VALUE:管理サーバ情報(Model))</returns>
        public Dictionary<Guid, Model.Manager> GetVMServerInfo()
        {
            // VMサーバの一覧を取得
            // DictionaryにVMサーバ情報を格納
            Dictionary<Guid, Model.Manager> vmServerList = new Dictionary<Guid, Model.Manager>();
            // The argument-less Enumerate is inherited. Indexing its managers by Identifier lets
            // each relation row below be resolved without another query.
            foreach (Model.Manager manager in Enumerate())
            {
                vmServerList.Add(manager.Identifier, manager);
            }

            SqlCommand cmd = Utility.CreateQuery(Session);
            // The join links every relation to its manager, so the WHERE clause appended below can
            // filter on manager.Type.
            cmd.CommandText = "SELECT relation.TargetId, relation.ManagerId FROM TBL_ManagerRelation AS relation INNER JOIN TBL_Manager AS manager ON relation.ManagerId = manager.Identifier ";
            int count = 0;
            String[] vmserverslist = new String[FixedValue.VMServers.Length];
            // Each VM server type becomes its integer value as text. For example, types with
            // values 3 and 7 turn the appended clause into Where (manager.Type IN (3,7)).
            foreach (ManagerType mt in FixedValue.VMServers)
            {
                vmserverslist[count] = ((int)mt).ToString();
                count += 1;
            }

            cmd.CommandText += String.Format(" Where (manager.Type IN ({0}))", string.Join(",", vmserverslist));

            // 対象機器のIDとVMサーバ情報のリレーションを格納
            Dictionary<Guid, Model.Manager> dscDictionary = new Dictionary<Guid, Model.Manager>();

            // The reader is disposed by the using block even if a Guid read throws.
            using (SqlDataReader dr = Utility.ExecuteReader(cmd))
            {
                while (dr.Read())
                {
                    Guid targetId = dr.GetGuid(0);
                    Guid managerId = dr.GetGuid(1);

                    // Relation rows whose manager id is not in the enumerated list are skipped
                    // instead of failing on the dictionary lookup.
                    if (vmServerList.ContainsKey(managerId))
                    {
                        // This uses indexer assignment, not Add, so if one target relates to
                        // several VM servers the last row read wins instead of throwing on a
                        // duplicate key.
                        dscDictionary[targetId] = vmServerList[managerId];
                    }
                }
            }

            // The result maps each target id to its VM server manager. A target with no VM server
            // relation has no key at all.
            return dscDictionary;
        }

        // ****************************************20160122 ここから管理グループ対応で追加したメソッド *************************

        /// <summary>
        /// 管理グループまたは管理サーバ名の名称を比較します。(同一名称が存在していない場合はTRUEを返します)
        /// </summary>
        /// <param name="parentGroupId">参照元の親管理グループ</param>
        /// <param name="selfId">変更予定の管理グループIDまたは管理サーバID</param>
        /// <param name="name">変更予定の管理グループ名または管理サーバ名</param>
        /// <returns>同一名称が存在しない場合はTRUE、存在する場合はFALSE</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="name"/> が null 参照です</exception>
        public bool IsNotExistName(Guid parentGroupId, Guid selfId, string name)
        {
            // 引数のチェック
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");

            // parentGroupId, selfId and name all go to the adapter, which decides the scope of the
            // same-name count.
            int cnt = ((TBL_ManagerTableAdapter)TableAdapter).GetSameNameCountInParent(parentGroupId, selfId, name);

            // A count of zero means no other record uses the name, so the result is true. For
            // example, a count of 1 yields false.
            return (cnt == 0 ? true : false);
        }

        /// <summary>
        /// 指定管理グループ直下の管理グループ名を列挙します。
        /// </summary>
        /// <param name="physicalGroupId">物理グループID</param>
        /// <returns>管理グループ名一覧</returns>
        public IEnumerable<string> EnumerateGroupNameInParent(Guid physicalGroupId)
        {
            return EnumerateType<string>(
                () =>
                {
                    // EnumerateType is used instead of EnumerateModel because the adapter yields
                    // plain name strings, not manager models.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateGroupNameInParent(
                            physicalGroupId);
                });
        }

        /// <summary>
        /// 指定管理グループ配下のすべての管理グループのリストを列挙します。
        /// </summary>
        /// <param name="parentGroupId">管理グループID</param>
        /// <returns>管理グループIDリスト</returns>
        public IEnumerable<Guid> EnumerateAllGroupInParent(Guid parentGroupId)
        {
            return EnumerateType<Guid>(
                       () =>
                       {
                           // The adapter's EnumerateAllGroupInParent query yields plain group ids
                           // for the given parent.
                           return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateAllGroupInParent(parentGroupId);
                       });
        }

        /// <summary>
        /// 指定管理グループ配下のすべての管理グループのリストを列挙します。
        /// (仮想データセンタからアクセスする場合)
        /// </summary>
        /// <param name="dataCenterId">データセンタID</param>
        /// <returns>管理グループIDリスト</returns>
        public IEnumerable<Guid> EnumerateAllGroupInParentByDataCenterId(Guid dataCenterId)
        {
            return EnumerateType<Guid>(
                       () =>
                       {
                           // This is the same kind of group-id list as above, but the adapter
                           // starts from a data center id instead of a parent group id.
                           return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateAllGroupInParentByDataCenterId(dataCenterId);
                       });
        }

        /// <summary>
        /// 指定した仮想NWを監視している監視サーバの情報を列挙します
        /// </summary>
        /// <param name="model">ネットワーク機器情報</param>
        /// <returns>指定したネットワーク機器を監視している管理サーバの情報</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.DeviceVlan model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The same target-id lookup is applied to the virtual network's Identifier.
                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// 指定した管理グループにインストールされているDPMサーバを列挙します。
        /// </summary>
        /// <param name="model">物理サーバグループ情報</param>
        /// <returns>DPMサーバ情報一覧</returns>
        public List<ZenvoNor.Model.Manager> EnumerateDpmServer(Server model)
        {
            // Unlike the delegate-based methods, this one checks its argument, queries directly
            // and converts SqlException itself.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            List<ZenvoNor.Model.Manager> result = new List<ZenvoNor.Model.Manager>();
            List<Guid> managerIdList = new List<Guid>();
            ZenvoNor.Model.Manager dpmManager = new ZenvoNor.Model.Manager();
            // Here ServerGroup is the Dao class from this namespace, while the parameter type
            // Server is the alias for the model ServerGroup.
            ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
            Manager manager = Session.GetDao<Manager>();

            try
            {
                // 管理グループ配下のVMモデルグループを検索する
                foreach (Guid modelGroupId in serverGroupDao.EnumerateVmModelGroupInParent(model.Identifier))
                {
                    // Groups that report no DPM entries are skipped, so only groups with a count
                    // of at least one reach the view query.
                    if (serverGroupDao.GetGroupInDpmCount(modelGroupId) > 0)
                    {
                        // managerIdList is shared across all groups, so a DPM server found from
                        // several model groups is collected once. For example, groups A and B both
                        // yielding id X leave a single X.
                        GetDpmServer(modelGroupId, managerIdList);
                    }
                }

                // 取得したマネージャIDでマネージャ情報を取得する
                foreach (Guid managerId in managerIdList)
                {
                    // Each collected id is read separately, and an id for which Read returns null
                    // is dropped from the result.
                    dpmManager = manager.Read(managerId);
                    if (dpmManager != null)
                    {
                        result.Add(dpmManager);
                    }
                }

                return result;
            }
            catch (SqlException sqlEx)
            {
                // SQL errors from the group queries, the view query or the reads are rethrown as
                // DataAccessException. It carries the method name, the SQL error number and
                // message, and the original SqlException.
                throw new DataAccessException(Utility.GetMethodName(),
                        ZenvoNor.ConfigurationManagement.Resource.IDM_SQLEXCEPTION_THROW,
                        sqlEx, sqlEx.Number, sqlEx.Message);
            }
        }

        /// <summary>
        /// VirtualTenantを監視しているManagerを取得します
        /// </summary>
        /// <param name="model">検索条件となるデータ</param>
        /// <returns>検索結果</returns>
        public IEnumerable<Model.Manager> Enumerate(Model.VirtualTenantNetwork model)
        {
            return EnumerateModel<Model.Manager>(
                () =>
                {
                    // 引数のチェック
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    return ((TBL_ManagerTableAdapter)TableAdapter).EnumerateByTargetId(model.Identifier);
                });
        }

        /// <summary>
        /// 指定した管理グループに所属しているDPM-IO機器のIDリストを取得(In句)用に相応しいデータに変更して
        /// インストールされているDPMサーバを列挙します。
        /// </summary>
        /// <param name="modelGroupId">物理サーバグループ情報</param>
        /// <param name="managerIdList">DPMサーバのIDリスト</param>
        private void GetDpmServer(Guid modelGroupId, List<Guid> managerIdList)
        {
            // 行位置
            int row = 0;

            // This reads the managerId of every view row in the given group, and rows with a null
            // managerId are skipped below.
            string strSql = "SELECT managerId "
                        + "FROM dbo.VIEW_MachineWithManager "
                        + "WHERE GroupId = @GroupId";
            SqlCommand cmd = Utility.CreateCommand(Session, strSql);
            // The group id is bound as a typed UniqueIdentifier parameter rather than being
            // written into the SQL text.
            cmd.Parameters.Add(new SqlParameter("@GroupId", System.Data.SqlDbType.UniqueIdentifier, 16));
            cmd.Parameters[0].Value = modelGroupId;
            ConfigurationManagement.Dao.Manager managerDao = Session.GetDao<Manager>();
            using (SqlDataReader rdr = Utility.ExecuteReader(cmd))
            {
                while (rdr.Read())
                {
                    row = rdr.GetOrdinal("managerId");
                    if (!rdr.IsDBNull(row))
                    {
                        // Contains checks the shared list, so repeated ids from this group or from
                        // earlier groups are not added again. Insertion order is kept.
                        if (!managerIdList.Contains(rdr.GetGuid(row)))
                        {
                            managerIdList.Add(rdr.GetGuid(row));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定した管理グループにインストールされているDPMサーバを取得します。
        /// </summary>
        /// <param name="serverGroupModel">物理サーバグループ情報</param>
        /// <param name="machineModel">機器情報</param>
        /// <returns>DPMサーバ情報</returns>
        public ZenvoNor.Model.Manager GetDpmServer(Server serverGroupModel, Model.Machine machineModel)
        {
            ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();

            Utility.ThrowNullException(Utility.GetMethodName(), serverGroupModel, "serverGroupModel");
            Utility.ThrowNullException(Utility.GetMethodName(), machineModel, "machineModel");

            try
            {
                // The machine is only looked up when its group reports DPM entries. Otherwise null
                // is returned without querying the view.
                if (serverGroupDao.GetGroupInDpmCount(serverGroupModel.Identifier) > 0)
                {
                    // The call resolves to the private Guid overload, which reads the view by the
                    // machine's own Identifier.
                    return GetDpmServer(machineModel.Identifier);
                }
                else
                {
                    return null;
                }
            }
            catch (SqlException sqlEx)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                        ZenvoNor.ConfigurationManagement.Resource.IDM_SQLEXCEPTION_THROW,
                        sqlEx, sqlEx.Number, sqlEx.Message);
            }
        }

        /// <summary>
        /// 指定した機器IDからDPMサーバを取得します。
        /// </summary>
        /// <param name="machineId">機器ID</param>
        /// <returns>DPMサーバ情報</returns>
        private ZenvoNor.Model.Manager GetDpmServer(Guid machineId)
        {
            // 行位置
            int row = 0;

            // This queries the same view as the group lookup, but filters on the machine's
            // Identifier instead of GroupId.
            string strSql
              = "SELECT managerId "
              + "FROM dbo.VIEW_MachineWithManager "
              + "WHERE Identifier = @Identifier";

            ZenvoNor.Model.Manager result = new ZenvoNor.Model.Manager();
            Manager managerDao = Session.GetDao<Manager>();

            SqlCommand cmd = Utility.CreateCommand(Session, strSql);
            cmd.Parameters.Add(new SqlParameter("@Identifier", System.Data.SqlDbType.UniqueIdentifier, 16));
            cmd.Parameters[0].Value = machineId;

            using (SqlDataReader rdr = Utility.ExecuteReader(cmd))
            {
                while (rdr.Read())
                {
                    row = rdr.GetOrdinal("managerId");
                    if (!rdr.IsDBNull(row))
                    {
                        // The first row with a non-null managerId decides the result, and later
                        // rows are not examined. The value can still be null if Read finds no
                        // matching manager.
                        result = managerDao.Read(rdr.GetGuid(row));
                        return result;
                    }
                }
                // This is reached when the view has no rows for the machine or every managerId is
                // null.
                return null;
            }
        }
    }
}
