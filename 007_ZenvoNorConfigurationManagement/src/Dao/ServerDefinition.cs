/*
 * Reads, lists and deletes server definitions through a typed table adapter taken from the
 * session, and reaches related records through other DAOs taken from the same session. Most read
 * methods put a null check and one adapter call in a lambda, which is passed to EnumerateModel or
 * ReadModel; changes go through a lambda passed to ModifyModel. Delete removes dependent records
 * first and removes the server row only at the end, through base.Delete. AssignIPAddress fills
 * address definitions from pools grouped by NIC number, and throws once at the end for every pool
 * that had no free address. Two methods use raw SQL: one reads a view whose OS type is resolved
 * through five fallback columns, and the other runs SQL built by a group condition.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.ServerDefinitionTableAdapters;
using M = ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// データアクセスオブジェクト(サーバ定義)
    /// </summary>
    public class ServerDefinition : Element<M.ServerDefinition>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal ServerDefinition(Transaction session)
            : base(session)
        {
            // The adapter is stored in the base-class TableAdapter property. Every query method
            // below gets it back with an 'as' cast to TBL_ServerDefinitionTableAdapter, so those
            // methods depend on this exact adapter type being set here.
            this.TableAdapter = session.GetAdapter<TBL_ServerDefinitionTableAdapter>();
        }

        /// <summary>
        /// サーバ定義情報を、データベースに格納されている情報で更新します。
        /// </summary>
        /// <param name="model">サーバ定義情報</param>
        /// <param name="updatePassword">パスワードを反映するか</param>
        public void Update(M.ServerDefinition model, bool updatePassword)
        {
            // Passes the model and the password flag unchanged to the base-class
            // UpdateAcceptPassword. That call alone decides whether the password is written.
            this.UpdateAcceptPassword(model, updatePassword);
        }

        /// <summary>
        /// サーバ定義を削除します。
        /// </summary>
        /// <param name="model">サーバ定義情報。</param>
        public override void Delete(M.ServerDefinition model)
        {
            // The null check runs before ModifyModel, so a null model fails before any dependent
            // record is touched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Every dependent cleanup happens inside this one lambda, and the server row itself is
            // removed only after it returns. Keep new cleanup steps inside the lambda and before
            // base.Delete.
            this.ModifyModel(() =>
                {
                    // ロードバランサグループ構成情報の削除
                    LoadBalancerGroupRelation daoLbr = this.Session.GetDao<LoadBalancerGroupRelation>();
                    // Relation records keyed by the server identifier are removed in bulk with
                    // DeleteRelated. Records the server owns, such as its domain, name servers and
                    // IP addresses, are read first and then deleted one at a time through their
                    // own DAO.
                    daoLbr.DeleteRelated(model.Identifier);

                    // シナリオ構成情報削除
                    ScenarioRelation daoScenario = this.Session.GetDao<ScenarioRelation>();
                    daoScenario.DeleteRelated(model.Identifier);

                    // ドメイン定義の削除
                    DomainDefinition daoDomain = this.Session.GetDao<DomainDefinition>();
                    // Read gives back a single domain or null. A null result means there is
                    // nothing to delete, so this step is skipped.
                    M.DomainDefinition domain = daoDomain.Read(model);
                    if (domain != null)
                    {
                        daoDomain.Delete(domain);
                    }

                    // ネームサーバ定義の削除
                    NameServerDefinition daoNs = this.Session.GetDao<NameServerDefinition>();
                    // Every name server definition listed for this server is deleted one at a
                    // time. An empty list deletes nothing.
                    IEnumerable<M.NameServerDefinition> namesrvers = daoNs.Enumerate(model);

                    foreach (M.NameServerDefinition n in namesrvers)
                    {
                        daoNs.Delete(n);
                    }

                    // IPアドレスの削除
                    IpAddressDefinition daoIp = this.Session.GetDao<IpAddressDefinition>();
                    // IP address definitions are removed one by one through their DAO, not by a
                    // bulk relation delete.
                    IEnumerable<M.IpAddressDefinition> ips = daoIp.Enumerate(model);
                    foreach (M.IpAddressDefinition ip in ips)
                    {
                        daoIp.Delete(ip);
                    }

                    // 論理ディスク構成情報の削除
                    LogicalDiskRelation daoLd = this.Session.GetDao<LogicalDiskRelation>();
                    // After this, the UpdateReferenceId call receives the TBL_Machine table, the
                    // PreviousDefinitionId column, this server's identifier and Guid.Empty.
                    // Machine records are therefore not deleted by this method.
                    daoLd.DeleteRelated(model.Identifier);

                    // マシン初期化情報の参照IDをクリア。
                    Utility.UpdateReferenceId(
                            this.Session,
                            "TBL_Machine",
                            "PreviousDefinitionId",
                            model.Identifier,
                            Guid.Empty);

                    // 配置制限関連
                    PlacementRestriction daoPr = this.Session.GetDao<PlacementRestriction>();
                    // Placement restrictions are removed by passing the whole model, not its
                    // identifier.
                    daoPr.Delete(model);

                    // 構築プロファイル定義の削除(未命名を削除)
                    ComputerSystemProfile daoProf = this.Session.GetDao<ComputerSystemProfile>();
                    // Only unnamed profiles (NamedFlag false) are deleted. Named profiles survive,
                    // and only their relation records to this server are removed a few steps
                    // below.
                    foreach (M.ComputerSystemProfile prof in daoProf.Enumerate(model))
                    {
                        if (prof.NamedFlag == false)
                        {
                            daoProf.Delete(prof);
                        }
                    }

                    // 構築プロファイル構成情報の削除
                    ComputerSystemProfileRelation daoProfR = this.Session.GetDao<ComputerSystemProfileRelation>();
                    // This relation cleanup covers named and unnamed profiles alike. A named
                    // profile stays, but it is no longer linked to this server.
                    daoProfR.DeleteRelated(model.Identifier);

                    // データストア設定の削除
                    DatastoreSetting daoDS = this.Session.GetDao<DatastoreSetting>();
                    // Datastore settings are found by the server identifier used as a target id,
                    // then deleted one at a time.
                    IEnumerable<M.DatastoreSetting> datastores = daoDS.EnumerateByTargetId(model.Identifier);

                    foreach (M.DatastoreSetting ds in datastores)
                    {
                        daoDS.Delete(ds);
                    }

                    // カスタムパイプライン定義の削除
                    OsCustomSetting daoOSCus = this.Session.GetDao<OsCustomSetting>();
                    // Follows the same rule as construction profiles: unnamed OS custom settings
                    // are deleted, and named ones are kept. Their relation records are cleared
                    // just after.
                    foreach (M.OsCustomSetting osCus in daoOSCus.Enumerate(model.Identifier))
                    {
                        if (osCus.NamedFlag == false)
                        {
                            daoOSCus.Delete(osCus);
                        }
                    }

                    // カスタムパイプライン構成情報の削除
                    OsCustomSettingRelation daoOSCusR = this.Session.GetDao<OsCustomSettingRelation>();
                    daoOSCusR.DeleteRelated(model.Identifier);

                    // 監視Manager構成情報の削除
                    MonitoringProfile daoMp = this.Session.GetDao<MonitoringProfile>();
                    // Monitoring profile records are removed by target id in a single call.
                    daoMp.DeleteByTargetId(model.Identifier);

                    // Machineアカウントの削除
                    MachineAccount daoMA = this.Session.GetDao<MachineAccount>();
                    // Machine accounts have no named/unnamed distinction, so every account listed
                    // for this server is deleted.
                    foreach (M.MachineAccount ma in daoMA.Enumerate(model.Identifier))
                    {
                        daoMA.Delete(ma);
                    }

                    // 活性監視情報定義の削除
                    AliveMonitoringDefinition daoAlive = this.Session.GetDao<AliveMonitoringDefinition>();
                    // The alive-monitoring definition is read first. DeleteByTargetId runs only
                    // when a definition exists for this server.
                    M.AliveMonitoringDefinition readValue =
                        daoAlive.ReadByTargetId(model.Identifier);
                    if (readValue != null)
                    {
                        daoAlive.DeleteByTargetId(model.Identifier);
                    }

                    // リソース消費構成情報の削除
                    ResourceConsumptionRelation dao = this.Session.GetDao<ResourceConsumptionRelation>();
                    dao.DeleteRelated(model.Identifier);

                    // サービス設定プロファイル情報の削除
                    ServiceProfile daoService = this.Session.GetDao<ServiceProfile>();
                    // The service profile is looked up by model and deleted only when found.
                    M.ServiceProfile service = daoService.Read(model);
                    if (service != null)
                    {
                        daoService.Delete(service);
                    }

                    // 活性監視用リストア制限グループ構成情報の削除
                    RestrictionGroupRelation daoRgr = this.Session.GetDao<RestrictionGroupRelation>();
                    daoRgr.DeleteRelated(model.Identifier);

                    // 依存関係定義の削除
                    ServerDependency daoSD = this.Session.GetDao<ServerDependency>();
                    // Server dependency definitions are deleted by passing the model, whichever
                    // side of a dependency the server is on.
                    daoSD.Delete(model);

                    // デプロイイメージ構成情報の削除
                    DeployImageRelation daoDIR = this.Session.GetDao<DeployImageRelation>();
                    daoDIR.DeleteRelated(model.Identifier);

                    // デプロイファイル権限情報の削除
                    DeployFilePermission daoDFP = this.Session.GetDao<DeployFilePermission>();
                    daoDFP.DeleteByTargetId(model.Identifier);

                    // バックアップリストアオプション詳細情報の削除
                    BackupRestoreOptionDetail daoEO = this.Session.GetDao<BackupRestoreOptionDetail>();
                    daoEO.DeleteByTargetId(model.Identifier);
                });
            // Runs after ModifyModel has returned, so the server row is removed last, once every
            // cleanup step in the lambda has run.
            base.Delete(model);
        }

        /// <summary>
        /// 指定したサーバグループ配下のサーバ定義を列挙します。
        /// </summary>
        /// <param name="model">サーバグループ</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(M.ServerGroup model)
        {
            // The null check sits inside the lambda, so it runs only when EnumerateModel invokes
            // the lambda. Every query method below follows this pattern.
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 指定したサーバグループ配下の未使用サーバのサーバ定義を列挙します。
        /// </summary>
        /// <param name="model">サーバグループ</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> EnumerateUnused(M.ServerGroup model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Uses the same group filter as Enumerate(ServerGroup), but calls the adapter's
                // EnumerateUnused query.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateUnused(model);
            });
        }

        /// <summary>
        /// 指定したドメイン定義に属しているサーバ定義を取得します。
        /// </summary>
        /// <param name="model">ドメイン定義</param>
        /// <returns>サーバ定義</returns>
        public M.ServerDefinition Read(M.DomainDefinition model)
        {
            return this.ReadModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The domain's ParentId is used as the identifier to look up, which makes the
                // result the server that owns the domain.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Read(model.ParentId);
            });
        }

        /// <summary>
        /// 指定したネームサーバ定義に属しているサーバ定義を取得します。
        /// </summary>
        /// <param name="model">ネームサーバ定義</param>
        /// <returns>サーバ定義</returns>
        public M.ServerDefinition Read(M.NameServerDefinition model)
        {
            return this.ReadModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Works like the domain overload: the name server's ParentId is the key passed to
                // the adapter.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Read(model.ParentId);
            });
        }

        /// <summary>
        /// 指定したマシンに属しているサーバ定義を取得します。
        /// </summary>
        /// <param name="model">マシン</param>
        /// <returns>サーバ定義</returns>
        public M.ServerDefinition Read(M.Machine model)
        {
            return this.ReadModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // A machine with an empty identifier returns null at once, without a query.
                if (model.Identifier == Guid.Empty)
                {
                    return null;
                }
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Read(model);
            });
        }

        /// <summary>
        /// サーバ定義を列挙する
        /// </summary>
        /// <param name="model">シナリオ</param>
        /// <param name="scenarioPoint">対象シナリオポイント</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(
            M.Scenario model,
            ScenarioPoint scenarioPoint)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the scenario is null-checked. scenarioPoint goes to the adapter unchanged.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Enumerate(model, scenarioPoint);
            });
        }

        /// <summary>
        /// 指定したホスト名に一致するサーバ定義を取得します。
        /// </summary>
        /// <param name="model">サーバグループ</param>
        /// <param name="hostName">ホスト名</param>
        /// <returns>サーバ定義の一覧</returns>
        public IEnumerable<M.ServerDefinition> Find(M.ServerGroup model, string hostName)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, hostName);
                // The search is limited to the given group. Zero, one or several definitions may
                // share a host name, so the result is a sequence.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Find(model, hostName);
            });
        }

        /// <summary>
        /// 指定したサーバ定義とロードバランサグループの接続を行います。
        /// </summary>
        /// <param name="ownerModel">ロードバランサグループ</param>
        /// <param name="targetModel">サーバ定義</param>
        /// <param name="relationModel">ロードバランサグループ構成情報</param>
        public void Connect(M.LoadBalancerGroup ownerModel,
            M.ServerDefinition targetModel,
            M.LoadBalancerGroupRelation relationModel)
        {
            // The null checks run inside the lambda passed to ModifyModel, before the relation DAO
            // is obtained.
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ownerModel, "ownerModel");
                Utility.ThrowNullException(Utility.GetMethodName(), targetModel, "targetModel");
                Utility.ThrowNullException(Utility.GetMethodName(), relationModel, "relationModel");

                LoadBalancerGroupRelation daoLbr = this.Session.GetDao<LoadBalancerGroupRelation>();

                // The caller's relationModel is changed in place: any group or target ids already
                // set are overwritten by these two identifiers before Create.
                relationModel.LoadBalancerGroupId = ownerModel.Identifier;
                relationModel.TargetId = targetModel.Identifier;
                daoLbr.Create(relationModel);
            });
        }

        /// <summary>
        /// 指定したサーバ定義とロードバランサグループの接続を解除を行います。
        /// </summary>
        /// <param name="model">ロードバランサグループ</param>
        /// <param name="list">接続解除するサーバ定義</param>
        public void Disconnect(M.LoadBalancerGroup model, IEnumerable<M.ServerDefinition> list)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                LoadBalancerGroupRelation daoLbr = this.Session.GetDao<LoadBalancerGroupRelation>();
                M.LoadBalancerGroupRelation tm;

                foreach (M.ServerDefinition n in list)
                {
                    // A relation built only from the group id and the server id is enough to pick
                    // the record to delete. An empty list deletes nothing.
                    tm = new M.LoadBalancerGroupRelation(model.Identifier, n.Identifier);
                    daoLbr.Delete(tm);
                }
            });
        }

        /// <summary>
        /// サーバ定義を列挙します。
        /// </summary>
        /// <param name="model">ロードバランサグループ</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(M.LoadBalancerGroup model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 指定したボリュームを使用する稼動中サーバ定義を取得します。
        /// </summary>
        /// <param name="model">ボリューム</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> EnumerateRunning(M.DiskVolume model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateRunning(model);
            });
        }

        /// <summary>
        /// 稼動中のサーバ定義を列挙します。
        /// </summary>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> EnumerateRunning()
        {
            return this.EnumerateModel(() =>
            {
                // Takes no filter and does no null check. The adapter alone decides what counts as
                // running.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateRunning();
            });
        }

        /// <summary>
        /// マシンIDとサーバ定義IDの辞書を取得します。
        /// </summary>
        /// <returns>辞書</returns>
        public Dictionary<Guid, Guid> GetRunningInfo()
        {
            // Builds a map from machine id to server definition id for running servers. For
            // example, running A on M1, B with no machine and C on M2 give {M1: A, M2: C}.
            Dictionary<Guid, Guid> results = new Dictionary<Guid, Guid>();

            foreach (M.ServerDefinition sDef in this.EnumerateRunning())
            {
                // Running definitions with no machine (Guid.Empty) are left out and never become
                // keys.
                if (sDef.MachineId != Guid.Empty)
                {
                    // Dictionary.Add throws ArgumentException if two running definitions report
                    // the same MachineId.
                    results.Add(sDef.MachineId, sDef.Identifier);
                }
            }
            return results;
        }

        /// <summary>
        /// サーバ定義を列挙します。
        /// </summary>
        /// <param name="ids">識別子</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(IEnumerable<Guid> ids)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");
                // The id list goes to the adapter as given. An empty list is not handled specially
                // here.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Enumerate(ids);
            });
        }

        /// <summary>
        /// シナリオに属するサーバ定義を列挙します。
        /// </summary>
        /// <param name="model">シナリオ</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(M.Scenario model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Calls the adapter's EnumerateAllByScenarioId. Unlike the two-argument overload,
                // it has no scenario point filter.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateAllByScenarioId(model);
            });
        }

        /// <summary>
        /// 条件に一致したサーバ定義のID一覧を取得します。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>サーバ識別子</returns>
        public IEnumerable<Guid> GetHostIds(GroupCondition condition)
        {
            List<Guid> results = new List<Guid>();

            /// 構成:文
            string hostQuery = @"
                SELECT svrdef.Identifier 
                FROM TBL_ServerDefinition AS svrdef 
                WHERE svrdef.Identifier IN ( {0} ) 
            ";

            // The query text still has the {0} placeholder in its IN list when it reaches
            // condition.ExecuteSql, together with the session and null. The using block closes the
            // reader after the loop.
            using (SqlDataReader reader = condition.ExecuteSql(this.Session, hostQuery, null))
            {
                while (reader.Read())
                {
                    // Column 0 is the only selected column, svrdef.Identifier, so GetGuid(0) reads
                    // the server id of each row.
                    results.Add(reader.GetGuid(0));
                }
            }
            return results;
        }

        /// <summary>
        /// 条件に一致したサーバ定義を取得します。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>サーバ定義一覧</returns>
        public IEnumerable<M.ServerDefinition> GetHosts(GroupCondition condition)
        {
            /// ホスト検索用文
            string hostQuery = @"
                SELECT * 
                FROM TBL_ServerDefinition AS svrdef 
                WHERE svrdef.Identifier IN ( {0} ) 
            ";

            // SELECT * is used here, not a single column, because ModelReader.ServerDefinition
            // builds full models from each row.
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), condition, "condition");
                // The extended parameter DAO is passed only when ExtendedParameterFlag is set.
                // Otherwise null goes to the reader callback.
                return Utility.EnumerateModel<M.ServerDefinition>(
                    (reader, epDao) => ModelReader.ServerDefinition(reader, epDao),
                    condition.GetSql(this.Session, hostQuery, null),
                    this.ExtendedParameterFlag ? this.Session.GetDao<ExtendedParameter>() : null);
            });
        }

        /// <summary>
        /// IPアドレスプールよりIPアドレスを割当てます。
        /// 割当てるIPアドレスがない場合は、IPAddressAssignExceptionが発生するので、注意してください。
        /// </summary>
        /// <param name="sdef">割当てを行うサーバ定義</param>
        /// <param name="modelGroup">サーバグループ</param>
        public void AssignIPAddress(M.ServerDefinition sdef, M.ServerGroup modelGroup)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                Utility.ThrowNullException(Utility.GetMethodName(), modelGroup, "modelGroup");

                // 割当て対象のIPアドレスプール
                IpAddressPool daoPool = this.Session.GetDao<IpAddressPool>();
                // Pools that can still supply addresses for this server, grouped by an int key
                // that is later stored as the NIC number. With no entries, the method returns
                // without creating anything or throwing.
                Dictionary<int, List<M.IpAddressPool>> unassignedIpAddressPool =
                    daoPool.Enumerate(sdef, modelGroup);
                if (unassignedIpAddressPool.Count == 0)
                {
                    return;
                }

                // 既にモニタリングが設定されているIPアドレスがあるか
                bool isMonitored = false;
                // Scans the server's existing address definitions once, so the monitoring rule
                // below also counts addresses assigned before this call.
                IpAddressDefinition daoIp = this.Session.GetDao<IpAddressDefinition>();
                foreach (M.IpAddressDefinition defined in daoIp.Enumerate(sdef))
                {
                    if (defined.Monitoring == true)
                    {
                        isMonitored = true;
                        break;
                    }
                }

                // Collects, by NIC number, every pool that had no free address, so one exception
                // can report all of them after the loop.
                Dictionary<int, List<M.IpAddressPool>> addedIpAddressPool =
                    new Dictionary<int, List<M.IpAddressPool>>();
                foreach (KeyValuePair<int, List<M.IpAddressPool>> kv
                            in unassignedIpAddressPool)
                {
                    foreach (M.IpAddressPool ipPool in kv.Value)
                    {
                        // NicIndex for the new address is one plus the number of this server's
                        // addresses already on the same NIC. For example, two existing addresses
                        // on NIC 1 give cnic 3.
                        int cnic = 1;
                        // The listing is repeated for each pool, after any Create calls from
                        // earlier iterations of the loop.
                        foreach (M.IpAddressDefinition ip in daoIp.Enumerate(sdef))
                        {
                            if (ip.NicNumber == kv.Key)
                            {
                                ++cnic;
                            }
                        }
                        // SearchAvailable returns null when the pool has nothing free for this
                        // server. The pool is then recorded and the loop moves on, so one
                        // exhausted pool does not stop the others.
                        M.IpAddressDefinition ipDef = daoIp.SearchAvailable(ipPool, sdef);
                        if (ipDef == null)
                        {
                            if (addedIpAddressPool.ContainsKey(kv.Key) == false)
                            {
                                addedIpAddressPool.Add(kv.Key, new List<M.IpAddressPool>() { ipPool });
                            }
                            else
                            {
                                addedIpAddressPool[kv.Key].Add(ipPool);
                            }
                            continue;
                        }

                        // ポリシーに従ってIPアドレスのモニタリング設定を変更する
                        if (ipDef != null)
                        {
                            // Pool id, NIC number and NIC index are set on the returned definition
                            // before the monitoring rule and Create.
                            ipDef.IpAddressPoolId = ipPool.Identifier;
                            ipDef.NicNumber = kv.Key;
                            ipDef.NicIndex = cnic;
                            // Example: the server has no monitored address and two pools each
                            // return Monitoring true. The first created address stays monitored,
                            // and the second is stored with Monitoring false.
                            if (ipDef.Monitoring == true)
                            {
                                if (isMonitored == false)
                                {
                                    // モニタリング設定が「する」の場合、isMonitoredは常に「true」になる。
                                    // これにより、このサーバ定義に対して一つ目のモニタリングが「する」に設定される。
                                    isMonitored = true;
                                }
                                else
                                {
                                    // ２つ目のモニタリングを「しない」に強制的に変更する。
                                    ipDef.Monitoring = false;
                                }
                            }
                            // Each successful pool creates its address right away, before the
                            // remaining pools are tried.
                            daoIp.Create(ipDef);
                        }
                    }
                }

                // The throw comes after the loop, so every pool has been tried and the Create
                // calls for successful pools have already been made. The exception carries the
                // failed pools by NIC number and the server's host name.
                if (addedIpAddressPool.Count > 0)
                {
                    throw new IPAddressAssignException(
                        Utility.GetMethodName(),
                        Resource.IDM_FAILED_ASSIGN_IPADDRESS,
                        addedIpAddressPool,
                        sdef.HostName);
                }
            });
        }

        /// <summary>
        /// IPアドレス割当を解除します。
        /// </summary>
        /// <param name="model">サーバ定義</param>
        public void ReleaseIPAddress(M.ServerDefinition model)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                IpAddressDefinition daoIp = this.Session.GetDao<IpAddressDefinition>();
                // All release logic is in IpAddressDefinition.ReleaseIPAddress. This method adds
                // only the null check and the ModifyModel wrapper.
                daoIp.ReleaseIPAddress(model);
            });
        }

        /// <summary>
        /// 指定したリソースプールを使用するサーバ定義を取得します。
        /// </summary>
        /// <param name="model">リソースプール</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> EnumerateConsumed(M.ResourcePoolCompound model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Calls the adapter's EnumerateConsumed with the compound resource pool.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateConsumed(model);
            });
        }

        /// <summary>
        /// リソース消費情報の接続を解除します。
        /// このメソッドでは、CLNに対してロックはかけません。
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        public void DisconnectConsume(M.ServerDefinition sdef)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");

                // Removes every resource consumption relation of this server with one
                // DeleteRelated call. No lock or other step is taken.
                ResourceConsumptionRelation dao = this.Session.GetDao<ResourceConsumptionRelation>();
                // 構成解除
                dao.DeleteRelated(sdef.Identifier);
            });
        }

        /// <summary>
        /// 指定したサーバ定義のリストに該当する、未使用サーバを除いた、サーバ定義を取得します。
        /// </summary>
        /// <param name="ids">サーバ定義のリスト</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> EnumerateRunningDefinition(List<Guid> ids)
        {
            return this.EnumerateModel(() =>
            {
                // ids is passed to the adapter without a null check.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateRunningDefinition(ids);
            });
        }

        /// <summary>
        /// 再構成されたサーバ定義情報を反映し、
        /// 予約済み情報を解除します。
        /// </summary>
        /// <param name="sdef">サーバ定義</param>
        public void ConfirmReconstruct(M.ServerDefinition sdef)
        {
            // The argument check runs before ModifyModel. The other preconditions below return
            // quietly instead of throwing.
            Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");

            this.ModifyModel(() =>
                {
                    // Unused servers, and servers without a running group, return without any
                    // change or log entry.
                    if (sdef.UsedFlag == false)
                    {
                        return;
                    }
                    if (sdef.RunningGroupId == Guid.Empty)
                    {
                        return;
                    }

                    // サーバグループDAO
                    ServerGroup daoG = this.Session.GetDao<ServerGroup>();

                    // ランニンググループ
                    M.ServerGroup runningModel = daoG.Read(sdef.RunningGroupId);
                    // A missing running group, profile or consumed pool is logged with
                    // LogWriter.IsNull and ends the method without changes.
                    if (runningModel == null)
                    {
                        LogWriter.IsNull(Utility.GetMethodName(), "runningModel");
                        return;
                    }

                    // プロファイル(既存データ)
                    MachineProfile daoPrf = this.Session.GetDao<MachineProfile>();
                    // The machine profile is looked up from both the server and its running group.
                    M.MachineProfile profile = daoPrf.GetMachineProfile(sdef, runningModel);
                    if (profile == null)
                    {
                        LogWriter.IsNull(Utility.GetMethodName(), "profile");
                        return;
                    }

                    // リソースプール
                    //
                    // 変更前のリソースプールは、接続解除後はサーバ定義では
                    // 取得できないので、取得方法を変更する。
                    M.ResourcePoolCompound consumedPool = null;
                    ResourcePoolCompound daoRP = this.Session.GetDao<ResourcePoolCompound>();
                    // Only the first pool returned by EnumerateConsumed is used. Any further
                    // consumed pools are ignored.
                    foreach (M.ResourcePoolCompound resourcePool in daoRP.EnumerateConsumed(sdef))
                    {
                        consumedPool = resourcePool;
                        break;
                    }

                    if (consumedPool == null)
                    {
                        LogWriter.IsNull(Utility.GetMethodName(), "consumedPool");
                        return;
                    }

					// A separate transaction is taken from Cmdb.Default and disposed at the end of
					// this block, instead of using this.Session. Both calls below go through a DAO
					// from that transaction.
					using (Transaction session = Cmdb.Default.GetTransaction())
					{
						ResourcePoolCompound childDao = session.GetDao<ResourcePoolCompound>();
						// The disconnect comes first, and then ConfirmMachineProfile receives the
						// same pool and the profile read earlier through this.Session.
						childDao.DisconnectConsume(consumedPool, sdef.Identifier);

						// プロファイルを反映します。
						childDao.ConfirmMachineProfile(consumedPool, profile);
					}
				});
        }

        /// <summary>
        /// サーバ定義を列挙します。
        /// </summary>
        /// <param name="model">IPアドレスプール</param>
        /// <returns>サーバ定義</returns>
        internal IEnumerable<M.ServerDefinition> EnumerateByIpAddressPool(M.IpAddressPool model)
        {
            return this.EnumerateModel(() =>
            {
                // No null check is made here. model goes directly to the adapter.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateByIpAddressPool(model);
            });
        }

        /// <summary>
        /// サーバ定義一覧を列挙します。
        /// </summary>
        /// <param name="model">ボリューム</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(M.DiskVolume model)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Calls the adapter's EnumerateByDiskVolume. Unlike EnumerateRunning(DiskVolume),
                // it does not restrict results to running servers.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).EnumerateByDiskVolume(model);
            });
        }

        /// <summary>
        /// 指定したリストア制限グループに属しているサーバ定義を取得します。
        /// </summary>
        /// <param name="rg">リストア制限グループ</param>
        /// <returns>サーバ定義</returns>
        public IEnumerable<M.ServerDefinition> Enumerate(M.RestrictionGroup rg)
        {
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), rg, "RestrictionGroup");
                // Calls the adapter's Enumerate overload for restriction groups.
                return (this.TableAdapter as TBL_ServerDefinitionTableAdapter).Enumerate(rg);
            });
        }

        /// <summary>
        /// サーバ定義のフルパスを取得します。
        /// </summary>
        /// <param name="model">サーバ定義。</param>
        /// <returns>フルパス。</returns>
        public string GetFullPath(M.ServerDefinition model)
        {
            // Returns null after logging, not throwing, both for a null model and for a server
            // whose owner group is not found.
            if (model == null)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "model");
                return null;
            }

            // サーバグループを取得します。
            ServerGroup daoG = this.Session.GetDao<ServerGroup>();
            // The path is the owner group's full path combined with the server's host name through
            // Utility.CombineGroupPath.
            M.ServerGroup serverGroup = daoG.GetOwner(model);
            if (serverGroup == null)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "group");
                return null;
            }

            // フルパスを作成
            return Utility.CombineGroupPath(daoG.GetFullPath(serverGroup), model.HostName);
        }

        /// <summary>
        /// サーバ定義のフルパスを取得します。
        /// </summary>
        /// <param name="id">サーバ定義の識別子。</param>
        /// <returns>フルパス。</returns>
        public string GetFullPath(Guid id)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), id, "id");
            // If Read(id) gives null, the overload above logs it and returns null.
            return this.GetFullPath(this.Read(id));
        }

        /// <summary>
        /// サーバ定義のOSタイプを列挙します。
        /// </summary>
        /// <returns>OSタイプ一覧</returns>
        public Dictionary<Guid, OperatingSystemType> EnumerateOperatingSystemType()
        {
            try
            {
                Dictionary<Guid, OperatingSystemType> results = new Dictionary<Guid, OperatingSystemType>();

                // Each row of VIEW_HOSTOSTYPE has the server id in column 0 and five nullable OS
                // type columns, which GetOsType reads by name.
                string selectQuery = @"SELECT * FROM VIEW_HOSTOSTYPE";
                SqlCommand cmd = Utility.CreateQuery(this.Session);
                cmd.CommandText = selectQuery;

                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Dictionary.Add throws ArgumentException if the view returns the same id
                        // twice.
                        results.Add(reader.GetGuid(0), this.GetOsType(reader));
                    }
                }
                return results;
            }
            catch (SqlException ex)
            {
                // Only SqlException is wrapped, with its error number and message. Any other
                // exception passes through unchanged.
                throw new DataAccessException(
                    Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// ホスト、モデル、グループ、モデルグループ、オーナーグループの順でOSタイプを返却します。
        /// 全てに設定がなければ(OS.Unknown=0)を返却。
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private OperatingSystemType GetOsType(SqlDataReader reader)
        {
            // Each of the five columns is tried in turn, and a value of NULL or Unknown moves on
            // to the next. For example, Host NULL, Model Unknown and Group set give the group
            // value.
            OperatingSystemType osType = OperatingSystemType.Unknown;

            // GetOrdinal throws IndexOutOfRangeException if the view has no column with this name.
            int index = reader.GetOrdinal("HostOsType");
            if (!reader.IsDBNull(index))
            {
                // The int is cast straight to the enum. C# allows values that no enum member
                // defines, and such a value is returned as it is.
                osType = (OperatingSystemType)reader.GetInt32(index);
                if (osType != OperatingSystemType.Unknown)
                {
                    return osType;
                }
            }

            index = reader.GetOrdinal("ModelOsType");
            if (!reader.IsDBNull(index))
            {
                osType = (OperatingSystemType)reader.GetInt32(index);
                if (osType != OperatingSystemType.Unknown)
                {
                    return osType;
                }
            }

            index = reader.GetOrdinal("GroupOsType");
            if (!reader.IsDBNull(index))
            {
                osType = (OperatingSystemType)reader.GetInt32(index);
                if (osType != OperatingSystemType.Unknown)
                {
                    return osType;
                }
            }

            index = reader.GetOrdinal("ModelGroupOsType");
            if (!reader.IsDBNull(index))
            {
                osType = (OperatingSystemType)reader.GetInt32(index);
                if (osType != OperatingSystemType.Unknown)
                {
                    return osType;
                }
            }

            index = reader.GetOrdinal("OwnerGroupOsType");
            if (!reader.IsDBNull(index))
            {
                osType = (OperatingSystemType)reader.GetInt32(index);
                if (osType != OperatingSystemType.Unknown)
                {
                    return osType;
                }
            }

            // Reached only when all five columns are NULL or Unknown.
            return OperatingSystemType.Unknown;
        }
    }
}
