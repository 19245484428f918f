/*
 * Reads and writes machine rows through a typed table adapter taken from the Transaction session,
 * and fetches sibling DAOs (parts, server definitions, pools, relations, access history) from the
 * same session with Session.GetDao. Most public methods put their work in a delegate passed to a
 * base helper: ModifyModel for writes, and ReadModel, EnumerateModel, GetType or GetCount for
 * reads. Create and the private update derive MaintenanceStatus and then SummaryStatus before
 * writing, then keep the latest access-history row in step. Delete clears dependent rows before
 * the machine itself. Pool and running moves shift a machine between pool relations and a server
 * definition and mirror status onto a linked physical machine. Search builds parameterized SQL
 * over one of two views, then filters by IP range and removes duplicates in memory.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Text;
    using ZenvoNor.Model;

    /// <summary>
    /// マシンを操作するクラスです。
    /// </summary>
    public class Machine : Element<Model.Machine>
    {
        #region Public プロパティ

        /// <summary>
        /// 稼動履歴の作成可否
        /// </summary>
        public bool AccessHistoryFlag
        {
            // 取得
            get
            {
                return (this.m_AccessHistoryFlag);
            }

            // 設定
            set
            {
                // The value is kept in the field and also assigned to the adapter's own
                // AccessHistoryFlag. The two copies stay equal only while the flag is changed
                // through this setter.
                this.m_AccessHistoryFlag = value;
                ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).AccessHistoryFlag = value;
            }
        }
        #endregion

        #region Internal コンストラクタ

        /// <summary>
        /// Machine初期化
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal Machine(Transaction session)
            : base(session)
        {
            // Every adapter call below casts TableAdapter back to TBL_MachineTableAdapter, so it
            // has to be assigned here before any method on this DAO runs.
            this.TableAdapter = session.GetAdapter<Adapter.MachineTableAdapters.TBL_MachineTableAdapter>();
            // With this flag on, EnumerateMachine, GetMachines and Enumerate(ServerGroup, Manager)
            // fetch an ExtendedParameter DAO and pass it to Adapter.ModelReader.Machine; with it
            // off they pass null.
            ExtendedParameterFlag = true;
        }
        #endregion

        #region Private プロパティ

        /// <summary>
        /// 運用中絞込みの条件
        /// </summary>
        internal ZenvoNor.SummaryStatus ManagedSummary
        {
            get
            {
                // Union of the five managed states. SetSummary uses it to mask a requested status
                // and to decide whether rows whose SummaryStatus is 0 are let through.
                return ZenvoNor.SummaryStatus.Normal | ZenvoNor.SummaryStatus.Error |
                    ZenvoNor.SummaryStatus.Warning | ZenvoNor.SummaryStatus.Maintenance |
                    ZenvoNor.SummaryStatus.Execute;
            }
        }

        /// <summary>
        /// プール稼動状態の絞込みの条件
        /// </summary>
        private ZenvoNor.SummaryStatus NotRunningSummary
        {
            get
            {
                // Discovered and NotRunning. Search switches to VIEW_MachineDetail whenever a
                // requested mask has either of these bits, and SetSummary compares requests
                // against this value numerically.
                return ZenvoNor.SummaryStatus.Discovered | ZenvoNor.SummaryStatus.NotRunning;
            }
        }
        #endregion

        #region Public メソッド

        /// <summary>
        /// マシンを作成します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">作成するマシンのオブジェクト。</param>
        public override void Create(Model.Machine model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // MaintenanceStatus is derived from MaintenanceOwner rather than taken from the
            // caller: 0 gives UnderManagement, and any other owner value gives Maintenanced. It
            // has to be set before SetSummaryStatus, which reads it when it picks Maintenance.
            if (model.MaintenanceOwner == 0)
            {
                model.MaintenanceStatus = MaintenanceStatus.UnderManagement;
            }
            else
            {
                model.MaintenanceStatus = MaintenanceStatus.Maintenanced;
            }

            // The summary is recomputed from the model's own status fields, so whatever
            // SummaryStatus the caller set is replaced before base.Create writes the row.
            this.SetSummaryStatus(model);
            base.Create(model);

            // 稼働履歴の作成
            this.ModifyModel(delegate()
            {
                // Runs after base.Create and copies the model's Identifier, Uuid and Name into the
                // history object already held in model.AccessHistory, which must not be null.
                // Entry and RevisionStart are stamped by two separate UtcNow reads, and Revision
                // starts at 0.
                Dao.MachineAccessHistory machineAccessHistoryDao = Session.GetDao<Dao.MachineAccessHistory>();
                model.AccessHistory.MachineId = model.Identifier;
                model.AccessHistory.MachineUuid = model.Uuid;
                model.AccessHistory.MachineName = model.Name;
                model.AccessHistory.Entry = System.DateTime.UtcNow;
                model.AccessHistory.Revision = 0;
                model.AccessHistory.RevisionStart = DateTime.UtcNow;
                machineAccessHistoryDao.Create(model.AccessHistory);
            });
        }

        /// <summary>
        /// マシンを更新します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">更新するマシンのオブジェクト。</param>
        public override void Update(Model.Machine model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // Type is tested as flags. A machine with the Logical bit or the Loadbalancer bit set
            // takes this branch and is written on its own, without reading or touching any linked
            // machine.
            if (((model.Type & MachineType.Logical) == MachineType.Logical)
                || ((model.Type & MachineType.Loadbalancer) == MachineType.Loadbalancer))
            {
                // 論理ロードバランサの場合
                this.update(model);
            }
            else if (((model.MachineSubType & MachineSubType.LogicalMachine) == MachineSubType.LogicalMachine))
            {
                // 論理の場合
                this.update(model);
                // For a logical machine its own row is written first. Then power, OS and
                // event-policy status are copied onto the linked physical machine, which is saved
                // through the private update, so it does not re-enter this branching. Any
                // exception in this mirror step is logged and swallowed, so the logical write
                // already made stands.
                try
                {
                    Model.Machine physical = this.ReadPhysical(model);
                    if (physical != null)
                    {
                        // Only these three status fields are mirrored. Every other field of the
                        // physical row keeps the value read from the database.
                        physical.PowerStatus = model.PowerStatus;
                        physical.OperatingSystemStatus = model.OperatingSystemStatus;
                        physical.EventPolicyStatus = model.EventPolicyStatus;
                        this.update(physical);
                    }
                }
                catch (System.Exception e)
                {
                    LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), e);
                }
            }
            else
            {
                // 物理の場合
                try
                {
                    // A physical machine with a linked logical machine has its incoming power, OS
                    // and event-policy values replaced by those already stored for it. These three
                    // fields are therefore set through the logical machine's branch, not here. If
                    // either read throws, for example on a null stored row, the error is logged
                    // and the caller's values are written as given.
                    Model.Machine logical = this.ReadLogical(model);
                    if (logical != null)
                    {
                        Model.Machine current = this.Read(model.Identifier);
                        model.PowerStatus = current.PowerStatus;
                        model.OperatingSystemStatus = current.OperatingSystemStatus;
                        model.EventPolicyStatus = current.EventPolicyStatus;
                    }
                }
                catch (System.Exception e)
                {
                    LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), e);
                }

                // Reached in every physical case, whether or not the logical lookup succeeded.
                this.update(model);
            }
        }

        /// <summary>
        /// マシンのDBへの更新を行います。
        /// </summary>
        /// <param name="model">マシンのオブジェクト。</param>
        private void update(Model.Machine model)
        {
            // データの置き換えが必要なため、TBL_Machineのアップデートより先に処理する。
            if (model.MaintenanceOwner == 0)
            {
                model.MaintenanceStatus = MaintenanceStatus.UnderManagement;
            }
            else
            {
                model.MaintenanceStatus = MaintenanceStatus.Maintenanced;
            }

            // Called on each write through update, so the stored summary follows the status fields
            // just set, including the MaintenanceStatus derived above.
            this.SetSummaryStatus(model);
            base.Update(model);

            // 稼働履歴の更新。
            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                Dao.MachineAccessHistory dao = Session.GetDao<Dao.MachineAccessHistory>();
                // Takes the newest access-history row for the machine. When there is none, the
                // machine row stays updated and the history step is skipped with a log entry.
                Model.MachineAccessHistory history = dao.ReadLatest(model);
                if (history == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "history");
                    return;
                }

                // The stored history replaces model.AccessHistory, so after Update the caller's
                // object carries the database row rather than what it passed in.
                model.AccessHistory = history;

                // 新規登録時以外は稼働履歴テーブルを更新する。
                if (model.AccessHistory.Identifier != Guid.Empty)
                {
                    // Only a stored history row (non-empty Identifier) is written back. Its
                    // machine name and UUID are brought in line with the machine, so a rename or a
                    // UUID change shows up in the newest history row.
                    if (model.Name != model.AccessHistory.MachineName)
                    {
                        model.AccessHistory.MachineName = model.Name;
                    }

                    if (model.Uuid != model.AccessHistory.MachineUuid)
                    {
                        model.AccessHistory.MachineUuid = model.Uuid;
                    }

                    dao.Update(model.AccessHistory);
                }
            });
        }

        /// <summary>
        /// マシンを削除します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">削除するマシンのオブジェクト。</param>
        public override void Delete(Model.Machine model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // All dependent data is removed inside one ModifyModel call. base.Delete runs only
            // after that call returns, so the machine row still exists while every row referring
            // to it is being cleared.
            this.ModifyModel(delegate()
            {
                Dao.Parts       partsDao       = Session.GetDao<Dao.Parts>();
                Dao.PartsGroup  partsGroupDao  = Session.GetDao<Dao.PartsGroup>();
                Dao.ServerDefinition sdefDao;
                Model.ServerDefinition ser;

                sdefDao = Session.GetDao<Dao.ServerDefinition>();
                // If the machine currently holds a server definition, stopRunning releases it
                // first. It clears MachineId, RunningGroupId and UsedFlag, disconnects consumed
                // pools, releases IP addresses, and puts a linked physical machine into pool
                // state, all before the relations below are cut.
                ser = sdefDao.Read(model);
                if (ser != null)
                {
                    this.stopRunning(model, ser);
                }

                // 該当のマシンに定義されている未知のパーツを削除する。
                IEnumerable<Model.Parts> Parts = partsDao.EnumerateUnknown(model);
                // Only parts returned by EnumerateUnknown are handled. A disk array that partsDao
                // reports as connected is kept and marked VirtualUnmanaged. Every other unknown
                // part is deleted.
                foreach (Model.Parts part in Parts)
                {
                     // 接続中のディスクアレイであるかを判定。
                    if ((part.Type == ZenvoNor.PartsType.DiskArray) && (partsDao.IsConnectedDiskArray(part)))
                    {
                        // 接続中のディスクアレイの場合は管理対象を「非管理」に変更。
                        part.ManagedStatus = ZenvoNor.ManagedStatus.VirtualUnmanaged;
                        partsDao.Update(part);
                    }
                    else
                    {
                        partsDao.Delete(part);
                    }
                }

                // 該当のマシンに定義されている未知のパーツグループを削除する。
                IEnumerable<Model.PartsGroup> partGroups = partsGroupDao.Enumerate(model, PartsGroupType.Unknown);
                // Only parts groups of type Unknown tied to this machine are deleted. Groups of
                // other types are left in place.
                foreach (Model.PartsGroup partGroup in partGroups)
                {
                    partsGroupDao.Delete(partGroup);
                }

                // VMサーバの場合、ロールを削除する。
                Dao.Manager managerDao;
                Model.Manager manager;
                Dao.RoleRelation relationDao;

                // Role cleanup applies only when the VmServer bit is set in Type and Find returns
                // a manager with a non-empty Identifier. The role removed for that manager is the
                // vmsmanager constant.
                if ((model.Type & MachineType.VmServer) == MachineType.VmServer)
                {
                    // マネージャ取得。
                    managerDao = Session.GetDao<Dao.Manager>();
                    manager = managerDao.Find(model);
                    if ((manager != null) && (manager.Identifier != Guid.Empty))
                    {
                        // ロールを削除する。
                        relationDao = Session.GetDao<Dao.RoleRelation>();
                        relationDao.Delete(manager.Identifier, VMServerManagerRoleType);
                    }
                }

                // リソースの接続情報を削除する。
                Dao.ManagerRelation managerRelation = Session.GetDao<Dao.ManagerRelation>();
                // Rows in six link tables are removed by machine Identifier: manager, physical
                // group, parts group, policy, pool machine and scenario relations.
                managerRelation.DeleteRelated(model.Identifier);
                Dao.PhysicalGroupRelation physicalGroupRelation = Session.GetDao<Dao.PhysicalGroupRelation>();
                physicalGroupRelation.DeleteRelated(model.Identifier);
                Dao.PartsGroupRelation partsGroupRelation = Session.GetDao<Dao.PartsGroupRelation>();
                partsGroupRelation.DeleteRelated(model.Identifier);
                Dao.PolicyRelation policyRelation = Session.GetDao<Dao.PolicyRelation>();
                policyRelation.DeleteRelated(model.Identifier);
                Dao.PoolMachineRelation poolMachineRelation = Session.GetDao<Dao.PoolMachineRelation>();
                poolMachineRelation.DeleteRelated(model.Identifier);
                Dao.ScenarioRelation redeployRelation = Session.GetDao<Dao.ScenarioRelation>();
                redeployRelation.DeleteRelated(model.Identifier);

                // インストールされているソフトウェアを削除する。
                Dao.InstalledSoftware installed = Session.GetDao<Dao.InstalledSoftware>();
                // Installed software and, below, machine accounts are enumerated and deleted one
                // record at a time. A machine with none of them skips the loop.
                IEnumerable<Model.InstalledSoftware> list = installed.Enumerate(model);
                foreach (Model.InstalledSoftware element in list)
                {
                    installed.Delete(element);
                }

                // マシンアカウントを削除する
                Dao.MachineAccount machineAccountDao = Session.GetDao<Dao.MachineAccount>();
                IEnumerable<Model.MachineAccount> accountList = machineAccountDao.Enumerate(model.Identifier);
                foreach(Model.MachineAccount account in accountList)
                {
                    machineAccountDao.Delete(account);
                }

                // 参照カウントの数だけ更新する
                Utility.UpdateReferenceId(Session, "TBL_Manager", "InstalledMachineId", model.Identifier, Guid.Empty);

                // デプロイ仕様削除する
                Dao.DeployHistory deployHistoryDao = Session.GetDao<Dao.DeployHistory>();
                // EnumerateAll is used here, so every deploy history record of the machine goes,
                // not just a filtered subset.
                IEnumerable<Model.DeployHistory> deployHistoryList = deployHistoryDao.EnumerateAll(model);
                foreach (Model.DeployHistory deployHistory in deployHistoryList)
                {
                    deployHistoryDao.Delete(deployHistory);
                }

                // シナリオイメージ適用関連削除
                Dao.ScenarioImageRelation scenarioImageRelationDao = Session.GetDao<Dao.ScenarioImageRelation>();
                scenarioImageRelationDao.DeleteRelated(model.Identifier);

                // セットを削除する
                Dao.SensorGroup sensorGroupDao = Session.GetDao<Dao.SensorGroup>();
                IEnumerable<Model.SensorGroup> sensorGroupList = sensorGroupDao.EnumerateSensorGroup(model.Identifier);
                foreach (Model.SensorGroup sensorGroup in sensorGroupList)
                {
                    // DBから削除するのに必要なデータはセットのIdのみなので、問題なく動作する
                    sensorGroupDao.DeleteSensorGroupAndSensor(sensorGroup);
                }

                // CPU・メモリ設定を削除する
                Dao.MachineSettings machineSettingsDao = Session.GetDao<Dao.MachineSettings>();
                // CPU and memory settings are removed by machine id in one call rather than
                // enumerated.
                machineSettingsDao.DeleteByMachineId(model.Identifier);

                // シナリオ削除により、マスタになった場合に備えて、シナリオのMachineIDを初期化する。
                Utility.UpdateReferenceId(Session, "TBL_Scenario", "MachineId", model.Identifier, Guid.Empty);

                // 論理/物理混在リレーション
                Dao.LogicalMachineRelation logicalMachineRelationDao = Session.GetDao<Dao.LogicalMachineRelation>();
                // Links between this machine and logical or physical partners are dropped in both
                // roles, because DeleteRelated is keyed on this id.
                logicalMachineRelationDao.DeleteRelated(model.Identifier);

                // AppliedNotSupported削除
                Dao.NotSupportedFeature notSupportedFeatureDao = Session.GetDao<Dao.NotSupportedFeature>();
                notSupportedFeatureDao.DeleteByParentId(model.Identifier);

                // マシン稼働履歴：稼動終了日時を登録
                Dao.MachineAccessHistory machineAccessHistoryDao = Session.GetDao<Dao.MachineAccessHistory>();
                // The access history gets its closing revision (RevisionSetting.Up) and then its
                // deletion date. This happens while the machine row still exists and before the
                // relation and device links that follow are removed.
                machineAccessHistoryDao.CloseRevision(model, RevisionSetting.Up);
                machineAccessHistoryDao.UpdateDeleteMachineDate(model);

                // マスタ-セカンダリ リレーション
                Dao.MachineRelation machineRelationDao = Session.GetDao<Dao.MachineRelation>();
                // Primary/secondary machine relations, deploy image relations, deploy file
                // permissions, OS service settings, custom object relations and backup option
                // details follow, each removed by this machine's id.
                machineRelationDao.DeleteRelated(model.Identifier);

                // デプロイイメージリレーション
                Dao.DeployImageRelation deployImageRelationDao = Session.GetDao<Dao.DeployImageRelation>();
                deployImageRelationDao.DeleteRelated(model.Identifier);

                // デプロイファイルパーミッション
                Dao.DeployFilePermission deployFilePermissionDao = Session.GetDao<Dao.DeployFilePermission>();
                deployFilePermissionDao.DeleteByTargetId(model.Identifier);

                // OSサービス設定
                Dao.OsServiceSetting osServiceSettingDao = Session.GetDao<Dao.OsServiceSetting>();
                osServiceSettingDao.DeleteByMachineId(model.Identifier);

                // カスタムオブジェクト
                Dao.CustomObjectRelation customObjectRelationDao = Session.GetDao<Dao.CustomObjectRelation>();
                customObjectRelationDao.DeleteRelated(model.Identifier);

                // バックアップとのリレーション
                Dao.BackupRestoreOptionDetail backupRestoreOptionDetailDao = Session.GetDao<Dao.BackupRestoreOptionDetail>();
                backupRestoreOptionDetailDao.DeleteByTargetId(model.Identifier);

            });

            // The machine row itself is deleted last, outside the delegate, after all cleanup
            // above has finished.
            base.Delete(model);
        }

        /// <summary>
        /// 稼動中かどうかを取得する。
        /// </summary>
        /// <param name="model">マシン。</param>
        /// <returns>稼動中かどうか。</returns>
        public bool IsRunning(Model.Machine model)
        {
            // Running here means only that ServerDefinition.Read finds a definition for the
            // machine. The model's RunningStatus is not consulted. Example: a machine marked
            // Running with no definition returns false.
            return this.GetType<bool>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Dao.ServerDefinition sdef = Session.GetDao<Dao.ServerDefinition>();
                if (sdef.Read(model) != null)
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// マシンのMACアドレスを列挙します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">マシンのオブジェクト。</param>
        /// <returns>マシンのMACアドレス。</returns>
        public List<string> EnumerateMacAddress(Model.Machine model)
        {
            return this.GetType<List<string>>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                List<string> list = new List<string>();
                Parts       partsDao       = Session.GetDao<Parts>();
                // Each NIC part contributes its Address, in the order partsDao returns them. A
                // machine with no NIC parts gets an empty list. No duplicate or format check is
                // made.
                IEnumerable<Model.Parts> partsList = partsDao.Enumerate(model, ZenvoNor.PartsType.NIC);
                foreach (Model.Parts parts in partsList)
                {
                    list.Add(parts.Address);
                }

                return list;
            });
        }

        /// <summary>
        /// IPアドレスからマシンを探します。
        /// </summary>
        /// <param name="address">探す際のキーとなるIPアドレス文字列。</param>
        /// <returns>IPアドレスに該当するパーツをもつマシンのリスト。</returns>
        public List<Model.Machine> Find(string address)
        {
            return this.GetType<List<Model.Machine>>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), address, "address");
                List<Model.Machine> list = new List<Model.Machine>();
                // The adapter's result is copied into a List, so the caller gets a materialized
                // collection, not a deferred sequence.
                IEnumerable<Model.Machine> records = ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Find(address);
                foreach (Model.Machine machine in records)
                {
                    list.Add(machine);
                }

                return list;
            });
        }

        /// <summary>
        /// モデルグループからマシンを列挙する。
        /// </summary>
        /// <param name="model">モデルグループ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.PartsGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Thin wrapper: the null check runs inside the EnumerateModel delegate, and the
                // adapter's overload for the parts-group type selects the rows. The other
                // single-argument Enumerate overloads below follow the same pattern.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// パーツからマシンを列挙する。
        /// </summary>
        /// <param name="model">パーツ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.Parts model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 同検出対象にある構成管理とサーバ管理の種類を列挙する。
        /// </summary>
        /// <param name="model">マシン。</param>
        /// <returns>マネージャの種類リスト</returns>
        public List<ZenvoNor.ManagerType> EnumerateType(Model.Machine model)
        {
            return this.GetType<List<ZenvoNor.ManagerType>>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                List<ZenvoNor.ManagerType> list = new List<ZenvoNor.ManagerType>();
                Manager managerDao = Session.GetDao<Manager>();
                // Types of all managers from Enumerate are listed first, then the type of the
                // manager returned by Find is appended. A manager found both ways contributes its
                // type twice, and an empty list means neither lookup found anything.
                IEnumerable<Model.Manager> managerList = managerDao.Enumerate(model);
                foreach (Model.Manager record in managerList)
                {
                    list.Add(record.Type);
                }

                Model.Manager magagerRecord = managerDao.Find(model);
                if (magagerRecord != null)
                {
                    list.Add(magagerRecord.Type);
                }

                return list;
            });
        }

        /// <summary>
        /// マシンに対してマシン仕様の規格を取得する。
        /// </summary>
        /// <param name="model">マシン。</param>
        /// <returns>マシン仕様の規格</returns>
        public MachineFormType GetMachineForm(Model.Machine model)
        {
            return this.GetType<MachineFormType>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                PhysicalGroup physicalDao = Session.GetDao<PhysicalGroup>();
                foreach (Model.PhysicalGroup physicalGroup in physicalDao.Enumerate(model, PhysicalGroupType.BladeChassis))
                {
                    // 1件でもブレードシャーシと結びついていたらブレード規格とする。従来仕様では親の管理グループが1つだけだったので1件で十分。
                    return MachineFormType.Blade;
                }

                // Reached only when no BladeChassis group is linked to the machine, including when
                // Enumerate yields nothing.
                return MachineFormType.Other;
            });
        }

        /// <summary>
        /// 検出対象からマシンを列挙する。
        /// </summary>
        /// <param name="model">検出対象。</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.Manager model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 検出対象とマシンを接続する。
        /// </summary>
        /// <param name="model">検出対象。</param>
        /// <param name="machineModel">マシン。</param>
        /// <param name="managementKey">管理キー。</param>
        public void Connect(Model.Manager model, Model.Machine machineModel, string managementKey)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), machineModel, "machineModel");
                // managementKey is mandatory here, unlike Disconnect, which builds its relations
                // with string.Empty as the key.
                Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");
                ManagerRelation managerRelationDao =
                    Session.GetDao<ManagerRelation>();
                Model.ManagerRelation relation =
                    new Model.ManagerRelation(
                        model.Identifier,
                        machineModel.Identifier,
                        managementKey);
                // One relation row ties the manager's Identifier to the machine's Identifier under
                // the given key.
                managerRelationDao.Create(relation);
            });
        }

        /// <summary>
        /// 検出対象とマシンの接続を解除する。
        /// </summary>
        /// <param name="model">検出対象。</param>
        /// <param name="list">マシンの列挙データ。</param>
        public void Disconnect(Model.Manager model, IEnumerable<Model.Machine> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                ManagerRelation managerRelationDao =
                    Session.GetDao<ManagerRelation>();
                foreach (Model.Machine element in list)
                {
                    Model.ManagerRelation relation =
                        new Model.ManagerRelation(
                            model.Identifier,
                            element.Identifier,
                            string.Empty);
                    // Each listed machine's relation to the manager is deleted separately. An
                    // empty list deletes nothing and raises no error.
                    managerRelationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// 管理グループからマシンを列挙する。
        /// </summary>
        /// <param name="model">管理グループ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.PhysicalGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 管理グループにマシンを接続する。
        /// </summary>
        /// <param name="model">管理グループ。</param>
        /// <param name="list">マシンの列挙データ。</param>
        public void Connect(Model.PhysicalGroup model, IEnumerable<Model.Machine> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                PhysicalGroupRelation physicalgroupRelationDao = Session.GetDao<PhysicalGroupRelation>();
                Model.PhysicalGroup orgPhysicalGroup = null;
                // A model whose Type is None is treated as not carrying its real type, so the
                // stored group is read by Identifier. If that read yields null, the passed model
                // is used unchanged.
                if (model.Type == PhysicalGroupType.None)
                {
                    PhysicalGroup physicalgroupDao = Session.GetDao<PhysicalGroup>();
                    orgPhysicalGroup = physicalgroupDao.Read(model.Identifier);
                }

                if (orgPhysicalGroup == null)
                {
                    orgPhysicalGroup = model;
                }

                // Connecting to a SmartGroup throws before any relation is created, whatever the
                // list holds.
                if (orgPhysicalGroup.Type == PhysicalGroupType.SmartGroup)
                {
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_NOT_CONNECT_MACHINE_TO_SMARTGROUP, orgPhysicalGroup.Name);
                }

                foreach (Model.Machine element in list)
                {
                    Model.PhysicalGroupRelation relation =
                        new Model.PhysicalGroupRelation(
                            model.Identifier,
                            element.Identifier);
                    // One PhysicalGroupRelation row per machine, keyed by the passed model's
                    // Identifier. The reread group is used only for the type check.
                    physicalgroupRelationDao.Create(relation);
                }
            });
        }

        /// <summary>
        /// 管理グループからマシンの接続を解除する。
        /// </summary>
        /// <param name="model">管理グループ。</param>
        /// <param name="list">マシンの列挙データ。</param>
        public void Disconnect(Model.PhysicalGroup model, IEnumerable<Model.Machine> list)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                PhysicalGroupRelation physicalgroupRelationDao =
                    Session.GetDao<PhysicalGroupRelation>();
                foreach (Model.Machine element in list)
                {
                    Model.PhysicalGroupRelation relation =
                        new Model.PhysicalGroupRelation(
                            model.Identifier,
                            element.Identifier);
                    physicalgroupRelationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// インストールされたソフトウェアからマシンを取得する。
        /// </summary>
        /// <param name="model">インストールされたソフトウェア</param>
        /// <returns>マシン</returns>
        public Model.Machine Read(Model.InstalledSoftware model)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The installed-software record's TargetId is taken as the machine Identifier and
                // resolved through the base Read.
                return this.Read(model.TargetId);
            });
        }

        /// <summary>
        /// 機器ポートを列挙する。
        /// </summary>
        /// <param name="model">機器ネットワーク。</param>
        /// <returns>機器ポートリスト。</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.NetworkDevice model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 機器ポートを列挙する。
        /// </summary>
        /// <param name="model">機器ポート。</param>
        /// <returns>機器ポートリスト。</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.DevicePort model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// ロードバランサグループからマシンを取得する。
        /// </summary>
        /// <param name="model">ロードバランサグループ</param>
        /// <returns>マシン</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.LoadBalancerGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 稼働中マシンを列挙する。
        /// </summary>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateRunning()
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                // No argument to check; the adapter's EnumerateRunning decides which rows count as
                // running.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateRunning();
            });
        }

        /// <summary>
        /// サーバグループに関連付けられた稼働中マシンを列挙する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateRunning(Model.ServerGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateRunning(model);
            });
        }

        /// <summary>
        /// サーバグループに関連付けられた指定VMサーバ配下の稼働中マシンを列挙する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <param name="type">VMサーバタイプ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateRunning(Model.ServerGroup model, ManagerType type)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The type argument is passed straight to the adapter to narrow the result to one
                // VM server type. Only the group is null-checked.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateRunning(model, type);
            });
        }

        /// <summary>
        /// プールされたマシンを列挙する。
        /// </summary>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumeratePool()
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                // Like EnumerateRunning, the adapter alone decides which machines count as pooled.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumeratePool();
            });
        }

        /// <summary>
        /// サーバグループに関連付けられたプールされたマシンを列挙する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumeratePool(Model.ServerGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumeratePool(model);
            });
        }

        /// <summary>
        /// サーバグループに関連付けられた指定VMサーバ配下のプールされたマシンを列挙する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <param name="type">VMサーバタイプ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumeratePool(Model.ServerGroup model, ManagerType type)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumeratePool(model, type);
            });
        }

        /// <summary>
        /// サーバ仕様からマシンを取得する。
        /// </summary>
        /// <param name="model">サーバ仕様</param>
        /// <returns>マシン</returns>
        public Model.Machine Read(Model.ServerDefinition model)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Resolved through the definition's MachineId. An unbound definition carries
                // whatever MachineId stopRunning or UseServerDefinition left there.
                return this.Read(model.MachineId);
            });
        }

        /// <summary>
        /// マシンをプールに置く。
        /// <para>稼働中の場合は稼働中から外す。</para>
        /// </summary>
        /// <param name="model">マシン。</param>
        /// <param name="group">サーバグループ。</param>
        public void ToPool(Model.Machine model, Model.ServerGroup group)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                PoolMachineRelation machineRelationDao =
                    Session.GetDao<PoolMachineRelation>();
                Model.PoolMachineRelation relation =
                    new Model.PoolMachineRelation(group.Identifier, model.Identifier);
                // The pool relation for this group is created first, whichever branch follows.
                machineRelationDao.Create(relation);

                ServerDefinition serverDefinitionDao = Session.GetDao<ServerDefinition>();
                Model.ServerDefinition sdef = serverDefinitionDao.Read(model);
                // When the machine's definition is running in this same group, the machine gets
                // pool state and the definition is then released by stopRunning. Example:
                // sdef.RunningGroupId equals group.Identifier, so both steps run.
                if ((sdef != null) && (group.Identifier == sdef.RunningGroupId))
                {
                    this.UpdatePoolMachineStatus(model, sdef);
                    this.stopRunning(model, sdef);
                }
                else if ((model.RunningStatus == RunningStatus.Running) && (group.Identifier == model.PreviousGroupId))
                {
                    // Otherwise a machine still marked Running whose PreviousGroupId is this group
                    // only gets pool state. Here sdef may be null, and UpdatePoolMachineStatus
                    // then logs it and skips the service-profile date. Any other machine only
                    // gains the relation.
                    this.UpdatePoolMachineStatus(model, sdef);
                }
            });
        }

        /// <summary>
        /// プールされたマシンを稼働中に置く。
        /// </summary>
        /// <param name="machine">マシン。</param>
        /// <param name="group">サーバグループ。</param>
        /// <param name="sdef">サーバ仕様。</param>
        public void ToRunning(Model.Machine machine, Model.ServerGroup group, Model.ServerDefinition sdef)
        {
            // Same as the four-argument overload with no resource pool compound, so no compound is
            // linked and the history gets an empty id and a null name.
            this.RunMachine(machine, group, sdef, null);
        }

        /// <summary>
        /// プールされたマシンを稼働中に置く。
        /// </summary>
        /// <param name="machine">マシン。</param>
        /// <param name="group">サーバグループ。</param>
        /// <param name="sdef">サーバ仕様。</param>
        /// <param name="rpc">リソースプール構成マスタ</param>
        public void ToRunning(Model.Machine machine, Model.ServerGroup group, Model.ServerDefinition sdef, Model.ResourcePoolCompound rpc)
        {
            this.RunMachine(machine, group, sdef, rpc);
        }

        /// <summary>
        /// プールされたマシンを稼働中に置く。
        /// </summary>
        /// <param name="machine">マシン。</param>
        /// <param name="group">サーバグループ。</param>
        /// <param name="sdef">サーバ仕様。</param>
        /// <param name="rpc">リソースプール構成マスタ</param>
        private void RunMachine(Model.Machine machine, Model.ServerGroup group, Model.ServerDefinition sdef, Model.ResourcePoolCompound rpc)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                Utility.ThrowNullException(Utility.GetMethodName(), sdef, "sdef");
                PoolMachineRelation machineRelationDao =
                    Session.GetDao<PoolMachineRelation>();
                Model.PoolMachineRelation relation =
                    new Model.PoolMachineRelation(group.Identifier, machine.Identifier);
                // The pool relation for this group and machine is removed before the definition is
                // bound.
                machineRelationDao.Delete(relation);

                // The definition now records this machine and group and is marked used. A
                // non-empty rpc also gets the definition linked as consumed.
                this.UseServerDefinition(sdef, machine.Identifier, group.Identifier, rpc);

                // Without an rpc, Guid.Empty and a null name are written to the history as the
                // pool compound.
                Guid id = Guid.Empty;
                string name = null;
                if (rpc != null)
                {
                    id = rpc.Identifier;
                    name = rpc.Name;
                }

                // Running state is written for the machine and then for any physical machine
                // linked to it, with the same group, definition and pool values.
                this.UpdateRunningMachineStatus(machine, group, sdef, id, name);

                Model.Machine physicalMachine = this.ReadPhysical(machine);
                if (physicalMachine != null)
                {
                    this.UpdateRunningMachineStatus(physicalMachine, group, sdef, id, name);
                }
            });
        }

        /// <summary>
        /// プールされたマシンを稼働中に置く
        /// </summary>
        /// <param name="model">VMサーバ</param>
        public void ToRunning(Model.Machine model)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // A machine lacking either PreviousGroupId or PreviousDefinitionId has no earlier
                // service to return to and is rejected before anything is read or written.
                if ((model.PreviousGroupId == Guid.Empty) || (model.PreviousDefinitionId == Guid.Empty))
                {
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_MACHINE_YET_OPERATED, model.Identifier, model.Name);
                }

                ServerDefinition definitionDao = Session.GetDao<ServerDefinition>();
                Model.ServerDefinition definition = definitionDao.Read(model.PreviousDefinitionId);
                // The previous definition must still exist and must not be marked used; the
                // messages carry the machine or definition identity.
                if (definition == null)
                {
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_SERVERDEFINITION_NOT_EXIST, model.Identifier, model.Name);
                }

                if (definition.UsedFlag)
                {
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_SERVERDEFINITION_IS_USED, definition.Identifier, definition.HostName);
                }

                PoolMachineRelation machineRelationDao = Session.GetDao<PoolMachineRelation>();
                Model.PoolMachineRelation relation = new Model.PoolMachineRelation(model.PreviousGroupId, model.Identifier);
                // Removes the pool relation for the machine's previous group, not for a group
                // chosen by the caller.
                machineRelationDao.Delete(relation);

                // サーバ仕様に格納されているIPアドレスをプールから除外し
                // サーバ仕様に稼働しているマシンのGUIDを格納する
                this.UseServerDefinition(definition, model.Identifier, model.PreviousGroupId, null);

                // Group and definition are passed as null. The previous ids therefore stay as they
                // are, the history's group path is null, and the service-profile step is skipped
                // after a log entry.
                this.UpdateRunningMachineStatus(model, null, null, Guid.Empty, null);
                Model.Machine physicalMachine = this.ReadPhysical(model);
                if (physicalMachine != null)
                {
                    this.UpdateRunningMachineStatus(physicalMachine, null, null, Guid.Empty, null);
                }
            });
        }

        /// <summary>
        /// サーバ仕様に稼動中のマシン情報を登録し、リソースプール構成マスタに利用するサーバ仕様を登録する。
        /// </summary>
        /// <param name="sdef">サーバ仕様。</param>
        /// <param name="machineId">マシンID</param>
        /// <param name="groupId">所属しているグループID</param>
        /// <param name="rpc">リソースプール構成マスタ</param>
        private void UseServerDefinition(Model.ServerDefinition sdef, Guid machineId, Guid groupId, Model.ResourcePoolCompound rpc)
        {
            ServerDefinition def = Session.GetDao<ServerDefinition>();

            // Binds the definition to the machine and group and marks it used. Update gets false
            // as its second argument, the same as in stopRunning.
            sdef.MachineId = machineId;
            sdef.RunningGroupId = groupId;
            sdef.UsedFlag = true;
            def.Update(sdef, false);

            // The compound link is skipped when rpc is null or has an empty Identifier. Otherwise
            // ConnectConsume ties the definition's Identifier to that compound.
            if ((rpc == null) || (rpc.Identifier == Guid.Empty))
            {
                return;
            }

            // リソースプール構成マスタに稼動に利用するサーバ仕様を関連付ける
            ResourcePoolCompound compoundDao = Session.GetDao<ResourcePoolCompound>();
            compoundDao.ConnectConsume(rpc, sdef.Identifier);
        }

        /// <summary>
        /// マシンを共有プールに置く
        /// </summary>
        /// <param name="model">マシン。</param>
        /// <param name="group">サーバグループ。</param>
        public void ToSharedPool(Model.Machine model, Model.ServerGroup group)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");

                // サーバ仕様が使われている場合
                ServerDefinition serverDefinitionDao = Session.GetDao<ServerDefinition>();
                Model.ServerDefinition sdef = serverDefinitionDao.Read(model);
                // Same first two branches as ToPool, but no pool relation is created here. The
                // machine's relation to this group is handled only in the else branch.
                if ((sdef != null) && (group.Identifier == sdef.RunningGroupId))
                {
                    this.UpdatePoolMachineStatus(model, sdef);
                    this.stopRunning(model, sdef);
                }
                else if ((model.RunningStatus == RunningStatus.Running) && (group.Identifier == model.PreviousGroupId))
                {
                    // まだマシン情報をサーバ仕様から削除してない場合はサーバ仕様情報を参照せず
                    // マシン情報から直接リソースプールのサーバ移動を実行
                    this.UpdatePoolMachineStatus(model, sdef);
                }
                else
                {
                    // サーバ仕様情報がないので直接プールから削除して終了
                    PoolMachineRelation machineRelationDao = Session.GetDao<PoolMachineRelation>();
                    // A machine that neither runs this group's definition nor is a Running machine
                    // from this group just has its pool relation for the group deleted.
                    Model.PoolMachineRelation relation =
                        new Model.PoolMachineRelation(group.Identifier, model.Identifier);
                    machineRelationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// プールマシンと稼動マシンを交換する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <param name="operateMachine">既存の稼働マシン。</param>
        /// <param name="poolMachine">プールマシン。</param>
        public void Exchange(Model.ServerGroup model, Model.Machine operateMachine, Model.Machine poolMachine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), operateMachine, "operateMachine");
            Utility.ThrowNullException(Utility.GetMethodName(), poolMachine, "poolMachine");

            // Utility.IsLogicalMachine on the running machine picks the path. All three arguments
            // are checked before either path starts.
            if (Utility.IsLogicalMachine(operateMachine))
            {
                this.ExchangeLogical(model, operateMachine, poolMachine);
            }
            else
            {
                this.ExchangePhysical(model, operateMachine, poolMachine);
            }
        }

        /// <summary>
        /// プールマシンと論理稼動マシンを交換する。
        /// </summary>
        /// <param name="group">サーバグループ。</param>
        /// <param name="logical">論理稼働マシン。</param>
        /// <param name="pool">プールマシン。</param>
        private void ExchangeLogical(Model.ServerGroup group, Model.Machine logical, Model.Machine pool)
        {
            this.ModifyModel(delegate()
            {
                // The logical machine stays in service. Its current physical machine, if any, is
                // unlinked and moved into the group's pool. The pool machine then goes through
                // ToSharedPool and is linked to the logical machine, where Connect copies running
                // state to it if the logical machine is Running.
                Model.Machine physical = this.ReadPhysical(logical);
                if (physical != null)
                {
                    this.Disconnect(logical, physical);
                    this.ToPool(physical, group);
                }

                this.ToSharedPool(pool, group);

                this.Connect(logical, pool);
            });
        }

        /// <summary>
        /// プールマシンと物理稼動マシンを交換する。
        /// </summary>
        /// <param name="group">サーバグループ。</param>
        /// <param name="operate">物理稼動マシン。</param>
        /// <param name="pool">プールマシン。</param>
        private void ExchangePhysical(Model.ServerGroup group, Model.Machine operate, Model.Machine pool)
        {
            this.ModifyModel(delegate()
            {
                // 物理稼働マシンのサーバ仕様情報をひく
                ServerDefinition serverDefinitionDao = Session.GetDao<ServerDefinition>();
                Model.ServerDefinition sdef = serverDefinitionDao.Read(operate);

                // 運用開始してない（Run or Control がおきていない）場合はエラー
                if (sdef == null)
                {
                    // A running machine with no server definition cannot be exchanged; the throw
                    // comes before any change.
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_EXCHANGE_MACHINE_NOT_OPERATED, operate.Identifier, operate.Name);
                }

                // 稼動マシンをプールへ
                this.ToPool(operate, group);
                // The definition read before ToPool is handed to ToRunning, so the pool machine
                // takes over the same definition identity the old machine ran on.
                this.ToRunning(pool, group, sdef);
            });
        }

        /// <summary>
        /// シナリオからマシンを列挙します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオのオブジェクト。</param>
        /// <param name="scenarioPoint">シナリオのポイント。</param>
        /// <returns>
        /// 指定されたシナリオに紐づくマシンの列挙。
        /// </returns>
        public IEnumerable<Model.Machine> Enumerate(Model.Scenario model, ScenarioPoint scenarioPoint)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model, scenarioPoint);
            });
        }

        /// <summary>
        /// シナリオイメージからマシンを列挙します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオイメージのオブジェクト。</param>
        /// <param name="scenarioPoint">シナリオのポイント。</param>
        /// <returns>
        /// 指定されたシナリオイメージに紐づくマシンの列挙。
        /// </returns>
        public IEnumerable<Model.Machine> EnumerateInstalled(Model.ScenarioImage model, ScenarioPoint scenarioPoint)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateInstalled(model, scenarioPoint);
            });
        }

        /// <summary>
        /// 複製元マシン候補からマシンを列挙します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照する複製元マシン候補のオブジェクト。</param>
        /// <returns>
        /// 指定された複製元マシン候補に紐づくマシンの列挙。
        /// </returns>
        public IEnumerable<Model.Machine> EnumerateInstalled(Model.Duplicate model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateInstalled(model);
            });
        }

        /// <summary>
        /// 共有プールに格納されたマシンを取得する
        /// </summary>
        /// <returns>マシン</returns>
        public IEnumerable<Model.Machine> EnumerateSharedPool()
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateSharedPool();
            });
        }

        /// <summary>
        /// 共有プールに格納されたマシンを取得する
        /// </summary>
        /// <param name="type">VM種別</param>
        /// <returns>マシン</returns>
        public IEnumerable<Model.Machine> EnumerateSharedPool(ManagerType type)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateSharedPool(type);
            });
        }

        /// <summary>
        /// マシンを稼働終了にする処理を行う。
        /// </summary>
        /// <param name="machine">マシン。</param>
        /// <param name="sdef">サーバ仕様。</param>
        private void stopRunning(Model.Machine machine, Model.ServerDefinition sdef)
        {
            this.ModifyModel(delegate()
            {
                ServerDefinition serverDefinitionDao = Session.GetDao<ServerDefinition>();

                // サーバ仕様を稼働していない状態に変更する。
                sdef.MachineId = Guid.Empty;
                sdef.RunningGroupId = Guid.Empty;
                sdef.UsedFlag = false;
                // The definition is first saved as unbound: no machine, no running group, UsedFlag
                // false.
                serverDefinitionDao.Update(sdef, false);

                // 消費・未消費リソースプールの関係をリセットする
                serverDefinitionDao.DisconnectConsume(sdef);
                // After the consumed-pool links are dropped, the definition's IP addresses are
                // released.
                serverDefinitionDao.ReleaseIPAddress(sdef);

                // 稼動終了にした物理マシンの情報を更新する。
                Model.Machine physicalMachine = this.ReadPhysical(machine);
                if (physicalMachine != null)
                {
                    // Only the linked physical machine gets pool state here. Callers such as
                    // ToPool and ToSharedPool update the machine itself separately, before calling
                    // this.
                    this.UpdatePoolMachineStatus(physicalMachine, sdef);
                }
            });
        }

        /// <summary>
        /// シナリオからマシンを列挙します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオのオブジェクト。</param>
        /// <param name="scenarioPoint">シナリオのポイント。</param>
        /// <returns>
        /// 指定されたシナリオに紐づくマシンの列挙。
        /// </returns>
        public IEnumerable<Model.Machine> EnumerateInstalled(Model.Scenario model, ScenarioPoint scenarioPoint)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateInstalled(model, scenarioPoint);
            });
        }

        /// <summary>
        /// グループからサーバ要約情報を取得する
        /// </summary>
        /// <param name="target">対象グループ</param>
        /// <returns>サーバ要約情報</returns>
        public Model.GroupMachineSummary GetGroupSummary(Model.ModelBase target)
        {
            return this.GetType<Model.GroupMachineSummary>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), target, "target");
                // The view is filtered by target.ElementId, not Identifier, and is expected to
                // return one row per status with a machine count.
                const string MachineCountQuery = @"SELECT * FROM VIEW_GroupMachineSummary WHERE TargetId = @TargetId";
                using (SqlCommand command = new SqlCommand(MachineCountQuery, Session.DbConnection))
                {
                    // The command is given the session's transaction so it runs inside the work
                    // already open on Session.DbConnection. The timeout comes from the
                    // LargeTransactionTimeout setting.
                    command.Transaction = Session.DbTransaction;
                    command.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;
                    command.Parameters.AddWithValue("@TargetId", target.ElementId);
                    Model.GroupMachineSummary summary = new Model.GroupMachineSummary();
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            // Counts are added, so repeated statuses sum. Example: rows (Normal,
                            // 3), (NotRunning, 2), (Normal, 1) give Normal 4 and Pool 2.
                            // MachineNumber must come back as an int for the cast.
                            this.AddSummary(summary, (ZenvoNor.SummaryStatus)reader["SummaryStatus"], (int)reader["MachineNumber"]);
                        }
                    }

                    return summary;
                }
            });
        }

        /// <summary>
        /// 指定したグループ以下に含まれるマシンを列挙する
        /// </summary>
        /// <param name="model">グループ</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateAll(Model.PhysicalGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateAll(model);
            });
        }

        /// <summary>
        /// サマリステータスを設定する
        /// </summary>
        /// <param name="model">マシン</param>
        private void SetSummaryStatus(Model.Machine model)
        {
            // Checks run in a fixed priority and the first match wins. A Dpm or Vm bit in
            // ManagedSubStatus gives Warning ahead of every other state, even for an unmanaged or
            // starting machine. Example: a machine under maintenance whose HardwareStatus is Error
            // gets Warning, not Maintenance, because the hardware test comes first.
            if ((int)(model.ManagedSubStatus & (ManagedSubStatus.Dpm | ManagedSubStatus.Vm)) > 0)
            {
                model.SummaryStatus = ZenvoNor.SummaryStatus.Warning;
            }
            else if (model.ManagedStatus == ManagedStatus.VirtualUnmanaged)
            {
                // 資源登録前
                model.SummaryStatus = SummaryStatus.Discovered;
            }
            else if (model.ExecuteStatus == ExecuteStatus.Starting)
            {
                // 実行中
                model.SummaryStatus = ZenvoNor.SummaryStatus.Execute;
            }
            else if ((model.HardwareStatus == HardwareStatus.ConnectionError) || (model.ExecuteStatus == ExecuteStatus.StartupError))
            {
                // 接続エラー
                model.SummaryStatus = ZenvoNor.SummaryStatus.Error;
            }
            else if (model.HardwareStatus == HardwareStatus.Error)
            {
                // エラー
                model.SummaryStatus = ZenvoNor.SummaryStatus.Warning;
            }
            else if (model.MaintenanceStatus == MaintenanceStatus.Maintenanced)
            {
                // 保守中
                model.SummaryStatus = ZenvoNor.SummaryStatus.Maintenance;
            }
            else if (((model.ManagedSubStatus & ManagedSubStatus.ServerStatusManager) == ManagedSubStatus.ServerStatusManager) && (model.EventPolicyStatus == EventPolicyStatus.Error))
            {
                // サーバ管理が有効でかつ監視ポリシーエラーの場合
                model.SummaryStatus = ZenvoNor.SummaryStatus.Warning;
            }
            else if ((model.RunningStatus == RunningStatus.Running) && (model.HardwareStatus == HardwareStatus.Normal))
            {
                // Normal needs both RunningStatus Running and HardwareStatus Normal. Example: a
                // non-maintenance machine that is Running but whose hardware status is none of
                // Normal, Error or ConnectionError falls through to NotRunning.
                model.SummaryStatus = ZenvoNor.SummaryStatus.Normal;
            }
            else
            {
                model.SummaryStatus = ZenvoNor.SummaryStatus.NotRunning;
            }
        }

        /// <summary>
        /// 要約情報に加算する
        /// </summary>
        /// <param name="summary">要約情報</param>
        /// <param name="eStatus">状態</param>
        /// <param name="number">マシン数</param>
        private void AddSummary(Model.GroupMachineSummary summary, ZenvoNor.SummaryStatus eStatus, int number)
        {
            // NotRunning is counted in Pool and None in Unknown. A value not listed here, such as
            // a combination of flags, adds nothing to any counter.
            switch (eStatus)
            {
                case SummaryStatus.None:
                    summary.Unknown += number;
                    break;
                case SummaryStatus.Normal:
                    summary.Normal += number;
                    break;
                case SummaryStatus.Error:
                    summary.Error += number;
                    break;
                case SummaryStatus.Warning:
                    summary.Warning += number;
                    break;
                case SummaryStatus.Maintenance:
                    summary.Maintenance += number;
                    break;
                case SummaryStatus.Execute:
                    summary.Execute += number;
                    break;
                case SummaryStatus.NotRunning:
                    summary.Pool += number;
                    break;
                case SummaryStatus.Discovered:
                    summary.Discovered += number;
                    break;
            }
        }

        /// <summary>
        /// 検索条件からマシンを検索する。
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> Search(Model.SearchCondition condition)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), condition, "condition");
                // The running-machine view is used only when the requested mask is non-empty and
                // has neither Discovered nor NotRunning set. Example: Normal|Error goes to
                // VIEW_RunningMachine, while Normal|NotRunning or None goes to VIEW_MachineDetail.
                if (((condition.SummaryStatus & this.NotRunningSummary) == SummaryStatus.None) && (condition.SummaryStatus != SummaryStatus.None))
                {
                    // ViewName.ToString yields the member name, and that name is used as the view
                    // name in the FROM clause.
                    return this.EnumerateMachine(condition, ViewName.VIEW_RunningMachine.ToString());
                }
                else
                {
                    return this.EnumerateMachine(condition, ViewName.VIEW_MachineDetail.ToString());
                }
            });
        }

        /// <summary>
        /// 検索条件からマシンを検索する。
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="viewName">マシン検索ビュー名</param>
        /// <returns>マシンのIEnumerable</returns>
        private IEnumerable<Model.Machine> EnumerateMachine(Model.SearchCondition condition, string viewName)
        {
            // 指定されたIPアドレスの範囲がおかしい場合は例外をスローする
            if ((condition.IpAddressMin != null) && (condition.IpAddressMax != null) &&
                !this.CompareIpAddress(condition.IpAddressMax, condition.IpAddressMin))
            {
                // Rejected when both bounds are given and the maximum is below the minimum; equal
                // bounds pass. Because this method is an iterator, the check and the throw happen
                // when enumeration starts, not when Search returns.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_IPADDRESS_CONDITION_INVALID_VALUE);
            }

            // The command lives until enumeration ends or the enumerator is disposed. Records
            // stream out one by one as CommandToEnumerator yields them.
            using (SqlCommand query = this.CreateQuery(viewName, condition))
            {
                ExtendedParameter epDao = null;
                if (this.ExtendedParameterFlag)
                {
                    epDao = Session.GetDao<ExtendedParameter>();
                }
                IEnumerable<Model.Machine> result = this.CommandToEnumerator(query, condition, epDao);
                foreach (Model.Machine record in result)
                {
                    yield return record;
                }
            }
        }

        /// <summary>
        /// 探すアドレスを設定する。
        /// </summary>
        /// <param name="searchCommand">対象コマンド</param>
        /// <param name="address">入力されたアドレス</param>
        /// <param name="list">条件リスト</param>
        private void SetAddress(SqlCommand searchCommand, string address, List<string> list)
        {
            // A null address adds neither a clause nor a parameter. Otherwise the clause is
            // Address=@Address, bound as NVarChar with size ColumnMaxSize (int.MaxValue) and the
            // source column Address.
            if (address != null)
            {
                list.Add(string.Format("{0}=@{0}", ColumnName.Address));

                searchCommand.Parameters.Add(string.Format("@{0}", ColumnName.Address), System.Data.SqlDbType.NVarChar, this.ColumnMaxSize, ColumnName.Address.ToString());
                // The value is set on the parameter just added, the last in the collection, so
                // clause and parameter stay paired.
                searchCommand.Parameters[searchCommand.Parameters.Count - 1].Value = address;
            }
        }

        /// <summary>
        /// 探すUUIDを設定する。
        /// </summary>
        /// <param name="searchCommand">対象コマンド</param>
        /// <param name="uuid">入力されたUUID</param>
        /// <param name="list">条件リスト</param>
        private void SetUuid(SqlCommand searchCommand, Guid? uuid, List<string> list)
        {
            if (uuid != null)
            {
                list.Add(string.Format("{0}=@{0}", ColumnName.Uuid));

                searchCommand.Parameters.Add(string.Format("@{0}", ColumnName.Uuid), System.Data.SqlDbType.NVarChar, this.ColumnMaxSize, ColumnName.Uuid.ToString());
                // The Guid is bound as text through ToString and compared with the Uuid column as
                // NVarChar.
                searchCommand.Parameters[searchCommand.Parameters.Count - 1].Value = uuid.ToString();
            }
        }

        /// <summary>
        /// 探す状態を設定する。
        /// </summary>
        /// <param name="searchCommand">対象コマンド</param>
        /// <param name="summaryStatus">入力された状態情報</param>
        /// <param name="list">条件リスト</param>
        private void SetSummary(SqlCommand searchCommand, SummaryStatus summaryStatus, List<string> list)
        {
            // None adds no status filter, so all statuses are returned.
            if (summaryStatus == SummaryStatus.None)
            {
                return;
            }

            // The comparison is on numeric enum values. A request lying strictly between
            // NotRunningSummary and the union of both sets is cut down to its managed bits,
            // dropping Discovered and NotRunning.
            if ((summaryStatus < (this.ManagedSummary | this.NotRunningSummary)) && (summaryStatus > this.NotRunningSummary))
            {
                summaryStatus &= this.ManagedSummary;
            }

            StringBuilder summary = new StringBuilder();
            int count = 0;
            summary.AppendFormat("(");
            // For each declared SummaryStatus value other than None, a term SummaryStatus =
            // (@SummaryStatusN & value) is added, with N counting from 0. Every @SummaryStatusN is
            // bound to the whole requested mask, so a term matches rows of that value only when
            // the mask has that bit; otherwise it compares against 0.
            foreach (SummaryStatus sample in Enum.GetValues(typeof(SummaryStatus)))
            {
                if (sample != SummaryStatus.None)
                {
                    if (count > 0)
                    {
                        summary.AppendFormat(" OR ");
                    }

                    summary.AppendFormat("{0} = (@{0}{1} & {2})", ColumnName.SummaryStatus, count, (int)sample);

                    searchCommand.Parameters.Add(string.Format("@{0}{1}", ColumnName.SummaryStatus, count), System.Data.SqlDbType.Int, 4, ColumnName.SummaryStatus.ToString());
                    searchCommand.Parameters[searchCommand.Parameters.Count - 1].Value = summaryStatus;
                    count++;
                }
            }

            // When the request is exactly ManagedSummary or the union of both sets, status-0 rows
            // are let in explicitly. For any other request, the terms for values outside the mask
            // would admit status-0 rows, so AND SummaryStatus != 0 cuts them off. Example:
            // Normal|Error matches Normal and Error rows only.
            if ((summaryStatus == this.ManagedSummary) || (summaryStatus == (this.ManagedSummary | this.NotRunningSummary)))
            {
                summary.AppendFormat(" OR {0} = 0", ColumnName.SummaryStatus);
                summary.AppendFormat(")");
            }
            else
            {
                summary.AppendFormat(")");
                summary.AppendFormat(" AND ({0} != 0)", ColumnName.SummaryStatus);
            }

            list.Add(summary.ToString());
        }

        /// <summary>
        /// 探すオプションを設定する。
        /// </summary>
        /// <param name="searchCommand">対象コマンド</param>
        /// <param name="option">入力されたオプション</param>
        /// <param name="list">条件リスト</param>
        private void SetOption(SqlCommand searchCommand, string[] option, List<string> list)
        {
            // A null or empty option array adds nothing.
            if ((option == null) || (option.Length == 0))
            {
                return;
            }

            StringBuilder where = new StringBuilder();
            int count = 0;
            foreach (string otherCondition in option)
            {
                // Each term is escaped before it is wrapped in wildcards, so LIKE treats its own
                // [, % and _ characters literally.
                string replacedOtherCondition = this.ReplaceSpecificKeyword(otherCondition);
                if (count > 0)
                {
                    where.AppendFormat(" OR ");
                }

                where.AppendFormat("{0} LIKE @{0}{1}", ColumnName.Word, count);

                searchCommand.Parameters.Add(string.Format("@{0}{1}", ColumnName.Word, count), System.Data.SqlDbType.NVarChar, this.ColumnMaxSize, ColumnName.Word.ToString());
                // Terms become Word LIKE @WordN joined by OR inside parentheses, and each value is
                // the escaped term surrounded by %, so it matches anywhere in Word. Example: "web"
                // and "10%" give ( Word LIKE @Word0 OR Word LIKE @Word1 ) with values %web% and
                // %10[%]%.
                searchCommand.Parameters[searchCommand.Parameters.Count - 1].Value = string.Format("%{0}%", replacedOtherCondition);
                count++;
            }

            list.Add(string.Format("( {0} )", where));
        }

        /// <summary>
        /// SqlCommandを作成する。
        /// </summary>
        /// <param name="viewName">クエリのFROMに使用する</param>
        /// <param name="condition">検索条件</param>
        /// <returns>SqlCommand</returns>
        private SqlCommand CreateQuery(string viewName, Model.SearchCondition condition)
        {
            SqlCommand searchCommand = new SqlCommand();
            // The command is bound to the session's connection and transaction and uses the
            // large-transaction timeout, like GetGroupSummary.
            searchCommand.Transaction = Session.DbTransaction;
            searchCommand.Connection = Session.DbConnection;
            searchCommand.CommandType = System.Data.CommandType.Text;
            searchCommand.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;

            // Each Set helper appends at most one clause and adds its own parameters to
            // searchCommand, so clause text and parameters are built together in the order
            // address, UUID, status, options.
            List<string> list = new List<string>();

            // アドレスの検索条件を指定する。
            this.SetAddress(searchCommand, condition.Address, list);

            // UUIDの検索条件を指定する。
            this.SetUuid(searchCommand, condition.Uuid, list);

            // 状態の検索条件を指定する。
            this.SetSummary(searchCommand, condition.SummaryStatus, list);

            // その他の検索条件を指定する
            this.SetOption(searchCommand, condition.Option, list);

            int nCount = 0;
            StringBuilder stCommand = new StringBuilder();
            stCommand.AppendFormat("SELECT * FROM {0}", viewName);
            foreach (string stwhere in list)
            {
                // The first clause gets WHERE and the rest AND. Example: an address plus one
                // option gives SELECT * FROM VIEW_MachineDetail WHERE Address=@Address AND ( Word
                // LIKE @Word0 ) ORDER BY Identifier; with no clauses, only the FROM and ORDER BY
                // remain.
                if (nCount == 0)
                {
                    stCommand.AppendFormat(" WHERE {0}", stwhere);
                }
                else
                {
                    stCommand.AppendFormat(" AND {0}", stwhere);
                }

                nCount++;
            }

            // テーブルレベルで調査した結果MachineIDカラムにオーダリングを指定することによるパフォーマンスへの影響はなかった
            // SQLServerはユニーク制約を制定したカラムにオーダリングを設定すると、それに見合ったインデックスで
            // テーブル参照をしてくれるため、少し参照に時間がかかるがそこまで影響はないと思われる変更だったので今回行う。
            stCommand.AppendFormat(" ORDER BY Identifier");

            // The finished text goes into the command, and the caller disposes it
            // (EnumerateMachine wraps it in using).
            searchCommand.CommandText = stCommand.ToString();
            return searchCommand;
        }

        /// <summary>
        /// IPアドレスの範囲を調べて、範囲内にあるIPアドレスかどうかをBooleanで返す。
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns>IPアドレスが範囲内にあるかどうか</returns>
        private bool CheckIpAddressRange(Model.SearchCondition condition, IPAddress ipAddress)
        {
            if ((condition.IpAddressMin == null) && (condition.IpAddressMax == null))
            {
                // Without bounds, every row passes, including rows that have no IP address.
                return true;
            }

            if (ipAddress == null)
            {
                // With any bound set, a row without an address is excluded.
                return false;
            }

            // Exact matches on either bound pass directly, before any byte comparison.
            if ((condition.IpAddressMin != null) && ipAddress.Equals(condition.IpAddressMin))
            {
                return true;
            }

            if ((condition.IpAddressMax != null) && ipAddress.Equals(condition.IpAddressMax))
            {
                return true;
            }

            if (!this.CompareIpAddress(ipAddress, condition.IpAddressMin))
            {
                return false;
            }

            return this.CompareIpAddress(condition.IpAddressMax, ipAddress);
        }

        /// <summary>
        /// IPアドレスを比較して、2番目の引数が1番目より大きければtrue、逆であればfalseを返す
        /// </summary>
        /// <param name="maxIpAddress">IPアドレス</param>
        /// <param name="minIpAddress">IPアドレス</param>
        /// <returns>比較結果</returns>
        private bool CompareIpAddress(IPAddress maxIpAddress, IPAddress minIpAddress)
        {
            byte[] ipMinAdressBytes;
            byte[] ipMaxAdressBytes;

            if (minIpAddress != null)
            {
                ipMinAdressBytes = minIpAddress.GetAddressBytes();
            }
            else
            {
                ipMinAdressBytes = new byte[] { 0, 0, 0, 0 };
            }

            if (maxIpAddress != null)
            {
                ipMaxAdressBytes = maxIpAddress.GetAddressBytes();
            }
            else
            {
                ipMaxAdressBytes = new byte[] { 255, 255, 255, 255 };
            }

            for (int count = 0; count < ipMinAdressBytes.Length; count++)
            {
                if (ipMaxAdressBytes[count] < ipMinAdressBytes[count])
                {
                    return false;
                }

                if (ipMaxAdressBytes[count] > ipMinAdressBytes[count])
                {
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// 入力された検索条件を元に、MSSQLの特別な意味を持つキーワードを正しく扱えるように書き換える
        /// </summary>
        /// <param name="otherCondition">入力された検索条件</param>
        /// <returns>特別キーワードを書き換えた検索条件</returns>
        private string ReplaceSpecificKeyword(string otherCondition)
        {
            // Each of [, % and _ is wrapped in brackets. The array order matters: [ is replaced
            // first, so the brackets added later for % and _ are not wrapped again. Example:
            // "a_b[c" becomes "a_b[[]c" and then "a[_]b[[]c".
            foreach (string specificWordLocal in specificWord)
            {
                if (otherCondition.Contains(specificWordLocal))
                {
                    otherCondition = otherCondition.Replace(specificWordLocal, string.Format("[{0}]", specificWordLocal));
                }
            }

            return otherCondition;
        }

        /// <summary>
        /// SqlCommandをExecuteReaderして得られたデータからMachineを作成するIEnumerableを返す
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="condition">検索条件</param>
        /// <param name="epDao">ExtendedParameter</param>
        /// <returns>Machine</returns>
        private IEnumerable<Model.Machine> CommandToEnumerator(System.Data.SqlClient.SqlCommand command, Model.SearchCondition condition, ExtendedParameter epDao)
        {
            // Identifiers already yielded in this pass. Each new row is checked against the list
            // by linear search.
            List<Guid> guidList = new List<Guid>();

            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    Model.Machine temp;
                    IPAddress ipAddress = null;

                    Guid tempGuid = reader.GetGuid(reader.GetOrdinal(ColumnName.Identifier.ToString()));
                    int ipAddressOrdinal = reader.GetOrdinal(ColumnName.IPAddress.ToString());
                    // A NULL IPAddress leaves ipAddress null. Non-null text is parsed with
                    // IPAddress.Parse, which throws a FormatException on text that is not an
                    // address.
                    if (!reader.IsDBNull(ipAddressOrdinal))
                    {
                        ipAddress = IPAddress.Parse(reader.GetString(ipAddressOrdinal));
                    }

                    // IPアドレスが範囲外、またはマシンのGuidが同じであれば飛ばす。
                    if (!this.CheckIpAddressRange(condition, ipAddress)
                        || guidList.Exists(delegate(Guid value) { return tempGuid == value; }))
                    {
                        // A row is skipped when its address is outside the range or its Identifier
                        // was already yielded, so each machine appears once, from its first row in
                        // range. A machine whose earlier rows fall outside the range can still
                        // appear through a later row.
                        continue;
                    }

                    // The id is recorded only for rows that pass. The model is built from the
                    // current row by ModelReader.Machine and then completed by the adapter's
                    // ReadAll.
                    guidList.Add(tempGuid);
                    temp = ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadAll(Adapter.ModelReader.Machine(reader, epDao));

                    // Yields while the reader is still open, so the caller has to finish or
                    // dispose the enumeration before the reader and connection are released.
                    yield return temp;
                }
            }
        }

        /// <summary>
        /// ディスクボリュームからマシンを列挙する。
        /// </summary>
        /// <param name="model">ディスクボリューム。</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.DiskVolume model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Same wrapper pattern as the other Enumerate overloads, keyed by disk volume; the
                // partition overload below differs only in its argument type.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// ディスクパーティションからマシンを列挙する。
        /// </summary>
        /// <param name="model">ディスクパーティション。</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.DiskPartition model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }
        #endregion

        #region Private 定数

        /// <summary>
        /// 特別な意味を持つキーワードの配列
        /// </summary>
        private static string[] specificWord = new string[] { "[", "%", "_" };

        /// <summary>
        /// ユニーク制約を指定したカラムのサイズ（16バイト）
        /// </summary>
        private static int uniqueIdSize = 16;

        /// <summary>
        /// クエリ用のViewの名前。Search()を呼び出した場合、稼動中はVIEW_RunningMachine、それ以外はVIEW_MachineDetailが使われる。
        /// </summary>
        private enum ViewName
        {
            /// <summary>
            /// VIEW_MachineDetail
            /// </summary>
            VIEW_MachineDetail = 0,

            /// <summary>
            /// VIEW_RunningMachine
            /// </summary>
            VIEW_RunningMachine,
        }

        /// <summary>
        /// データベースのカラム名に対する定数
        /// </summary>
        private enum ColumnName
        {
            Address = 0,
            Uuid = 1,
            SummaryStatus = 2,
            Word = 3,
            Identifier = 4,
            IPAddress = 5,
        }
        #endregion

        #region Private フィールド

        /// <summary>
        /// 稼動履歴の作成可否
        /// </summary>
        private bool m_AccessHistoryFlag = false;

        /// <summary>
        /// カラムのサイズの最大値（MSSQLのMAXを使用するための数字）
        /// </summary>
        private int ColumnMaxSize = int.MaxValue;

        /// <summary>
        /// 稼働履歴の作成可否
        /// </summary>
        private bool m_RemainAccessHistory = true;
        #endregion

        #region public プロパティ

        /// <summary>
        /// 稼働履歴の作成可否
        /// </summary>
        public bool RemainAccessHistory
        {
            // 取得
            get
            {
                return this.m_RemainAccessHistory;
            }

            // 設定
            set
            {
                this.m_RemainAccessHistory = value;
            }
        }

        #endregion
        #region プロパティ

        /// <summary>
        /// VMサーバマネージャのロールタイプ
        /// </summary>
        private const string VMServerManagerRoleType = @"vmsmanager";
        #endregion

        /// <summary>
        /// DPMからの接続される機器を列挙する
        /// </summary>
        /// <param name="model">DPMが認識している機器</param>
        /// <returns>DPMからの接続される機器一覧</returns>
        public IEnumerable<Model.Machine> EnumerateFromCustomObject(Model.CustomObject model)
        {
            // カスタムオブジェクトがDiskArrayである場合はカスタムオブジェクトが参照しているディスクアレイと同じものを参照する
            if (model.Type == IntegratedTopologyNodeType.DiskArray)
            {
                // DiskArray and NetworkDevice objects are resolved through the device they point
                // at (SrcDiskArray or SrcNetworkDevice) and return straight away. Only other types
                // reach the relation walk below.
                return this.EnumerateModel<Model.Machine>(delegate()
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model.SrcDiskArray);
                });
            }
            else if (model.Type == IntegratedTopologyNodeType.NetworkDevice)
            {
                return this.EnumerateModel<Model.Machine>(delegate()
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(model.SrcNetworkDevice);
                });
            }

            Dao.CustomObjectRelation customObjectRelationDao = Session.GetDao<Dao.CustomObjectRelation>();
            List<Model.Machine> result = new List<Model.Machine>();

            // Machines related directly to the object come first, then those related to each child
            // node. The walk goes one level down, and a machine related at both levels appears
            // twice. Relations whose target is not a machine, or whose Read returns null, are
            // skipped.
            IEnumerable<Model.CustomObjectRelation> nodes = customObjectRelationDao.EnumerateByObjectId(model.Identifier);
            foreach (Model.CustomObjectRelation node in nodes)
            {
                if (node.TargetType == (ElementType.Machine))
                {
                    Model.Machine record = this.Read(node.TargetId);
                    if (record != null)
                    {
                        result.Add(record);
                    }
                }
            }

            // 下の層からのDPMを確認する。
            IEnumerable<Model.CustomObjectNode> subNodes = model.Nodes;
            foreach (Model.CustomObjectNode subNode in subNodes)
            {
                IEnumerable<Model.Machine> returnValues = this.EnumerateFromCustomObjectNode(subNode);
                foreach (Model.Machine subObject in returnValues)
                {
                    result.Add(subObject);
                }
            }

            // Returned as a fully built List, unlike the two deferred branches above.
            return result;
        }

        /// <summary>
        /// (サブクラス用)DPMからの接続される機器を列挙する
        /// </summary>
        /// <param name="model">DPMが認識している機器</param>
        /// <returns>DPMからの接続される機器一覧</returns>
        private IEnumerable<Model.Machine> EnumerateFromCustomObjectNode(Model.CustomObjectNode model)
        {
            // Same direct-relation lookup as the top level, without descending into this node's
            // own children.
            Dao.CustomObjectRelation customObjectRelationDao = Session.GetDao<Dao.CustomObjectRelation>();
            List<Model.Machine> result = new List<Model.Machine>();

            // DPM配下に該当するマシンがあるか確認する。
            IEnumerable<Model.CustomObjectRelation> nodes = customObjectRelationDao.EnumerateByObjectId(model.Identifier);
            foreach (Model.CustomObjectRelation node in nodes)
            {
                if (node.TargetType == (ElementType.Machine))
                {
                    Model.Machine record = this.Read(node.TargetId);
                    if (record != null)
                    {
                        result.Add(record);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// GUIDリストからマシンリストを列挙する
        /// </summary>
        /// <param name="ids">GUIDリスト</param>
        /// <returns>指定したGUIDに該当するマシンのリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(IEnumerable<Guid> ids)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");
                // The id list is passed to the adapter whole; an empty list is not treated
                // specially here.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(ids);
            });
        }

        /// <summary>
        /// 指定された仮想マシンのサーバ管理から見た親のVMサーバを取得する
        /// <para>論理ロードバランサを指定された場合はその物理ロードバランサを返す</para>
        /// </summary>
        /// <param name="vm">仮想マシンもしくは物理ロードバランサ</param>
        /// <returns>VMサーバのマシン</returns>
        public Model.Machine GetVMServer(Model.Machine vm)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), vm, "vm");
                // The adapter decides the parent; per the summary, a logical load balancer yields
                // its physical load balancer.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetVMServer(vm);
            });
        }

        /// <summary>
        /// 指定したシナリオの使用するマシンを取得します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオイメージのオブジェクト。</param>
        /// <returns>
        /// 指定したシナリオに所属しているマシン。
        /// </returns>
        public Model.Machine GetMasterMachine(Model.Scenario model)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetMasterMachine(model);
            });
        }

        /// <summary>
        /// マシンとシナリオイメージを紐づけます。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">紐づけたいシナリオイメージ。</param>
        /// <param name="machine">マシン。</param>
        /// <param name="location">ロケーション値。</param>
        [Obsolete("public void Connect( Model.ScenarioImage model, Model.Machine machine )を使用してください。")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
        public new void Connect(Model.ScenarioImage model, Model.Machine machine, string location)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                ScenarioImageRelation drr =
                    Session.GetDao<ScenarioImageRelation>();
                Model.ScenarioImageRelation relation =
                    new Model.ScenarioImageRelation(
                        model.Identifier,
                        machine.Identifier);
                // One ScenarioImageRelation row keyed by the image Identifier and the machine
                // Identifier, the same relation the two-argument overload creates.
                drr.Create(relation);
            });
        }

        /// <summary>
        /// マシンとシナリオイメージを紐づけます。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">紐づけたいシナリオイメージ。</param>
        /// <param name="machine">マシン。</param>
        public void Connect(Model.ScenarioImage model, Model.Machine machine)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                ScenarioImageRelation drr =
                    Session.GetDao<ScenarioImageRelation>();
                Model.ScenarioImageRelation relation =
                    new Model.ScenarioImageRelation(
                        model.Identifier,
                        machine.Identifier);
                // Creates one relation row per call. Disconnect below builds the same key pair to
                // delete it.
                drr.Create(relation);
            });
        }

        /// <summary>
        /// マシンとシナリオイメージの紐づけを解除します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">解除したいシナリオイメージ。</param>
        /// <param name="machine">マシン。</param>
        public void Disconnect(Model.ScenarioImage model, Model.Machine machine)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                ScenarioImageRelation drr =
                    Session.GetDao<ScenarioImageRelation>();
                Model.ScenarioImageRelation relation =
                    new Model.ScenarioImageRelation(
                        model.Identifier,
                        machine.Identifier);
                drr.Delete(relation);
            });
        }

        /// <summary>
        /// 指定したイメージバックアップのロケーションにある
        /// レプリカVMを取得します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">シナリオイメージ情報。</param>
        /// <param name="location">イメージ位置情報</param>
        /// <returns>
        /// 指定したロケーションにあるシナリオイメージまたはnull。
        /// nullの場合は作成されていない。
        /// </returns>
        public Model.Machine GetReplicaVM(Model.ScenarioImage model, string location)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // A null location falls back to the image's own Location, and the adapter is
                // queried with that location.
                if (location == null)
                {
                    location = model.Location;
                }

                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetReplicaVM(model, location);
            });
        }

        /// <summary>
        /// 指定されたシナリオイメージのレプリカＶＭ情報を取得します。
        /// これは再展開シナリオイメージに紐づいているシナリオイメージのうち、
        /// マスタであるシナリオイメージに対するもののみ含まれます。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">シナリオイメージ。</param>
        /// <returns>
        /// シナリオイメージのセーブ位置を起点としたレプリカＶＭ情報の列挙。
        /// </returns>
        public IEnumerable<Model.Machine> EnumerateReplicaVM(Model.ScenarioImage model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The null check runs inside the delegate, so it throws when the base helper runs
                // the delegate.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateReplicaVM(model);
            });
        }

        /// <summary>
        /// シナリオイメージのインストール数を取得します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオイメージのオブジェクト。</param>
        /// <returns>
        /// 指定したシナリオイメージのインストール数。
        /// </returns>
        public int GetInstalledCount(Model.ScenarioImage model)
        {
            return this.GetType<int>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetInstalledCount(model);
            });
        }

        /// <summary>
        /// シナリオに所属しているイメージのGUIDと
        /// そのイメージがインストールされているマシン数を取得します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオのオブジェクト。</param>
        /// <returns>
        /// シナリオに所属しているイメージのGUIDと
        /// そのイメージがインストールされているマシン数の辞書型。
        /// </returns>
        public Dictionary<Guid, int> EnumerateInstalledInfo(Model.Scenario model)
        {
            // Checked before any work, outside a base helper, since this method builds its
            // dictionary directly.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Dictionary<Guid, int> dic = new Dictionary<Guid, int>();
            ScenarioImage sid = Session.GetDao<ScenarioImage>();
            IEnumerable<Model.ScenarioImage> images = sid.Enumerate(model);
            foreach (Model.ScenarioImage image in images)
            {
                int count = this.GetInstalledCount(image);
                // One entry per scenario image: image Identifier mapped to its installed count.
                // Dictionary.Add throws if the same Identifier comes back twice, and a scenario
                // with no images gives an empty dictionary.
                dic.Add(image.Identifier, count);
            }

            return dic;
        }

        /// <summary>
        /// グループ格納先を条件にして列挙
        /// </summary>
        /// <returns>グループ格納先一覧。</returns>
        public IEnumerable<Guid> GetMachineIds(Condition.Core.GroupCondition condition)
        {
            List<Guid> ids = new List<Guid>();
            const string machineQuery = @"
                SELECT mac.Identifier 
                FROM TBL_Machine AS mac 
                WHERE mac.Identifier IN ( {0} ) 
            ";
            // The template's {0} placeholder is handed to condition.ExecuteSql along with the
            // session. The first column of each returned row is read as a Guid into an eagerly
            // built list.
            using (SqlDataReader reader = condition.ExecuteSql(Session, machineQuery, null))
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetGuid(0));
                }
            }

            return ids;
        }

        /// <summary>
        /// グループ格納先を条件にして数量を取得
        /// </summary>
        /// <returns>グループ格納先数量</returns>
        public int GetMachineCount(Condition.Core.GroupCondition condition)
        {
            int count = 0;
            const string machineQuery = @"
                SELECT COUNT(*) AS Cnt 
                FROM TBL_Machine AS mac 
                WHERE mac.Identifier IN ( {0} ) 
            ";
            using (SqlDataReader reader = condition.ExecuteSql(Session, machineQuery, null))
            {
                while (reader.Read())
                {
                    // Only the first row's first column is read, as Int32; with no rows the count
                    // stays 0.
                    count = reader.GetInt32(0);
                    break;
                }
            }

            return count;
        }

        /// <summary>
        /// グループ格納先を条件にして列挙
        /// </summary>
        /// <returns>グループ格納先ファイル一覧。</returns>
        public IEnumerable<Model.Machine> GetMachines(Condition.Core.GroupCondition condition)
        {
            const string machineQuery = @"
                SELECT * 
                FROM TBL_Machine AS mac 
                WHERE mac.Identifier IN ( {0} ) 
            ";
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), condition, "condition");
                // Unlike the two methods above, the SQL text comes from condition.GetSql and runs
                // through Utility.EnumerateModel, which passes each reader row and the optional
                // ExtendedParameter DAO to the delegate that builds the model.
                return Utility.EnumerateModel<Model.Machine>(delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadAll(Adapter.ModelReader.Machine(reader, epDao));
                }
                , condition.GetSql(Session, machineQuery, null)
                , this.ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null);
            });
        }

        /// <summary>
        /// シナリオに所属しているイメージがインストールされている
        /// マシン数を取得します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="model">参照するシナリオのオブジェクト。</param>
        /// <returns>指定したシナリオに所属しているイメージがインストールされているマシン数。</returns>
        public int GetInstalledCount(Model.Scenario model)
        {
            return this.GetType<int>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                int count = 0;

                // シナリオがないものは処理しない。シナリオがなければインストールなし！
                foreach (KeyValuePair<Guid, int> pair in this.EnumerateInstalledInfo(model))
                {
                    // Sum of the per-image installed counts. Example: images with 2 and 3 installs
                    // give 5, and a scenario with no images gives 0.
                    count += pair.Value;
                }

                return count;
            });
        }

        /// <summary>
        /// 指定したIPアドレスを含み、かつ接続タイプ、アカウントプロトコルタイプがマッチするマシンを列挙する。
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="cType">接続タイプ</param>
        /// <param name="aType">アカウントプロトコルタイプ</param>
        /// <returns>マシン</returns>
        public IEnumerable<Model.Machine> EnumerateByMatchIp(string ipAddress, ConnectType cType, AccountProtocolType aType)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ipAddress, "ipAddress");
                // The connect type and account protocol type go to the adapter unchanged; only the
                // address is null-checked.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateByMatchIp(ipAddress, cType, aType);
            });
        }

        /// <summary>
        /// ディスクパーティションを指定して機器に接続している機器を取得する。
        /// </summary>
        /// <param name="diskPartition">ディスクパーティション。</param>
        /// <param name="diskType">ディスクタイプ。</param>
        /// <returns>ディスク</returns>
        public IEnumerable<Model.Machine> Enumerate(Model.DiskPartition diskPartition, DiskType diskType)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), diskPartition, "diskPartition");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(diskPartition, diskType);
            });
        }

        /// <summary>
        /// シナリオに所属しているマシンを取得します。
        /// </summary>
        /// <param name="model">参照するシナリオのオブジェクト。</param>
        /// <returns>指定したシナリオに所属しているマシン。</returns>
        public System.Collections.Generic.IEnumerable<Model.Machine> Enumerate(Model.Scenario model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The adapter's EnumerateAllByScenarioId does the lookup for this overload.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateAllByScenarioId(model);
            });
        }

        /// <summary>
        /// 指定したUUID配列にマッチするマシン情報を返す。
        /// </summary>
        /// <param name="convertedUuidList">UUIDのint配列</param>
        /// <returns>マシン情報</returns>
        public Model.Machine ReadByUuidList(System.Collections.Generic.List<System.Guid> convertedUuidList)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                string name = "convertedUuidList";
                string method = Utility.GetMethodName();
                Utility.ThrowNullException(method, convertedUuidList, name);
                // The list has to hold exactly four elements. Any other count is logged with the
                // caller's name and thrown as an ArgumentException carrying the parameter name.
                if (convertedUuidList.Count != 4)
                {
                    ArgumentException exception = new ArgumentException(name);
                    LogWriter.Exception(Utility.GetCallerMethodName(), method, exception);
                    throw exception;
                }

                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadByUuidList(convertedUuidList);
            });
        }

        /// <summary>
        /// 指定したUUID配列にマッチする物理マシン情報を返す。
        /// </summary>
        /// <param name="convertedUuidList">UUIDのint配列</param>
        /// <returns>マシン情報</returns>
        public Model.Machine ReadPhysicalByUuidList(System.Collections.Generic.List<System.Guid> convertedUuidList)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                string name = "convertedUuidList";
                string method = Utility.GetMethodName();
                Utility.ThrowNullException(method, convertedUuidList, name);
                // Same four-element rule as ReadByUuidList, but the adapter lookup returns the
                // physical machine.
                if (convertedUuidList.Count != 4)
                {
                    ArgumentException exception = new ArgumentException(name);
                    LogWriter.Exception(Utility.GetCallerMethodName(), method, exception);
                    throw exception;
                }

                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadPhysicalByUuidList(convertedUuidList);
            });
        }

        /// <summary>
        /// UUIDからマシンを探す。
        /// </summary>
        /// <param name="uuid">探す際のキーとなるUUID</param>
        /// <returns>UUIDに該当するパーツをもつマシンのリスト。</returns>
        public IEnumerable<Model.Machine> Find(Guid uuid)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                // No null check, because a Guid value cannot be null; Guid.Empty is passed through
                // as is.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Find(uuid);
            });
        }

        /// <summary>
        /// IPアドレスからマシンを探します。
        /// </summary>
        /// <param name="ip">探す際のキーとなるIPアドレス。</param>
        /// <returns>IPアドレスに該当するパーツをもつマシンのリスト。</returns>
        public IEnumerable<Model.Machine> Find(IPAddress ip)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                // The name reported on a null argument is "IPAddress", not the parameter name ip.
                Utility.ThrowNullException(Utility.GetMethodName(), ip, "IPAddress");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Find(ip);
            });
        }

        /// <summary>
        /// ホスト名からマシンを探します。
        /// </summary>
        /// <param name="HostName">探す際のキーとなるホスト名。</param>
        /// <returns>ホスト名に該当するパーツをもつマシンのリスト。</returns>
        public IEnumerable<Model.Machine> FindByHostName(string HostName)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), HostName, "HostName");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).FindByHostName(HostName);
            });
        }

        /// <summary>
        /// グループ格納先を条件にして数量を取得
        /// </summary>
        /// <returns>稼動マシン数。</returns>
        public int GetRunningMachineCount(Model.ServerGroup group)
        {
            return this.GetCount(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), group, "group");
                // Runs through GetCount rather than GetType, with the group null-checked inside
                // the delegate.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetRunningMachineCount(group);
            });
        }

        /// <summary>
        /// 論理マシンと物理マシンを関連付けます。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="logical">論理マシン。</param>
        /// <param name="physical">物理マシン。</param>
        public void Connect(Model.Machine logical, Model.Machine physical)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), logical, "logical");
                Utility.ThrowNullException(Utility.GetMethodName(), physical, "physical");
                LogicalMachineRelation logicalRelationDao =
                    Session.GetDao<LogicalMachineRelation>();
                Model.LogicalMachineRelation relation =
                    new Model.LogicalMachineRelation(
                        logical.Identifier,
                        physical.Identifier);
                logicalRelationDao.Create(relation);
                // The relation is created first. Only when the logical machine is Running are its
                // running status, event-policy status and previous group and definition ids copied
                // onto the physical machine, which is saved through the public Update, so that
                // method's physical branch applies to this write.
                if (logical.RunningStatus == RunningStatus.Running)
                {
                    // 稼動終了仕切れていないと汎用情報が更新されないので、ここで更新する。
                    physical.RunningStatus = logical.RunningStatus;
                    physical.EventPolicyStatus = logical.EventPolicyStatus;
                    physical.PreviousGroupId = logical.PreviousGroupId;
                    physical.PreviousDefinitionId = logical.PreviousDefinitionId;
                    this.Update(physical);
                }
            });
        }

        /// <summary>
        /// 論理マシンと物理マシンの関連付けを外します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">引数にnullが指定された場合。</exception>
        /// <param name="logical">論理マシン。</param>
        /// <param name="physical">物理マシン。</param>
        public void Disconnect(Model.Machine logical, Model.Machine physical)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), logical, "logical");
                Utility.ThrowNullException(Utility.GetMethodName(), physical, "physical");
                LogicalMachineRelation logicalRelationDao =
                    Session.GetDao<LogicalMachineRelation>();
                Model.LogicalMachineRelation relation =
                    new Model.LogicalMachineRelation(
                        logical.Identifier,
                        physical.Identifier);
                // The relation is found by the same logical/physical id pair that Connect creates.
                logicalRelationDao.Delete(relation);
            });
        }

        /// <summary>
        /// 関連している物理マシンを取得する。
        /// <para>該当するデータがない場合nullが返る。</para>
        /// </summary>
        /// <param name="logical">論理マシン。</param>
        /// <returns>該当するマシン。</returns>
        public Model.Machine ReadPhysical(Model.Machine logical)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), logical, "logical");
                // Returns whatever the adapter finds for this logical machine. Update, RunMachine,
                // stopRunning and ExchangeLogical all check the result for null before using it.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadPhysical(logical);
            });
        }

        /// <summary>
        /// 関連している論理マシンを取得する。
        /// <para>該当するデータがない場合nullが返る。</para>
        /// </summary>
        /// <param name="physical">物理マシン。</param>
        /// <returns>該当するマシン。</returns>
        public Model.Machine ReadLogical(Model.Machine physical)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), physical, "physical");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadLogical(physical);
            });
        }

        /// <summary>
        /// 稼働時に更新する汎用情報を更新します。
        /// </summary>
        /// <param name="machine">マシン情報</param>
        /// <param name="group">サーバグループ情報。</param>
        /// <param name="definition">サーバ仕様情報。</param>
        /// <param name="resourcePoolCompoundId">リソースプール構成ID</param>
        /// <param name="resourcePoolName">リソースプール構成名</param>
        private void UpdateRunningMachineStatus(Model.Machine machine, Model.ServerGroup group, Model.ServerDefinition definition, Guid resourcePoolCompoundId, string resourcePoolName)
        {
            // Marks Running and resets event-policy status to None. The previous group and
            // definition ids are recorded only when both are given.
            machine.RunningStatus = RunningStatus.Running;
            machine.EventPolicyStatus = EventPolicyStatus.None;
            if ((group != null) && (definition != null))
            {
                machine.PreviousGroupId = group.Identifier;
                machine.PreviousDefinitionId = definition.Identifier;
            }

            // Saved through the public Update, so logical/physical handling there applies to this
            // write.
            this.Update(machine);

            // フルパス取得
            string fullPath = null;
            Dao.ServerGroup serverGroupDao = Session.GetDao<Dao.ServerGroup>();
            if (group != null)
            {
                // For a VmServerOne group, the history records the parent group's full path, or
                // null if there is no parent. Any other group records its own path, and with no
                // group the path is null.
                if (group.SubType == ServerGroupSubType.VmServerOne)
                {
                    Model.ServerGroup parentGroup = serverGroupDao.GetParent(group);
                    if (parentGroup != null)
                    {
                        fullPath = serverGroupDao.GetGroupFullPath(parentGroup);
                    }
                }
                else
                {
                    fullPath = serverGroupDao.GetGroupFullPath(group);
                }
            }

            MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
            // UpdateRunningDate is called even when group or definition is null, with whatever
            // path and pool values were worked out.
            machineAccessHistoryDao.UpdateRunningDate(machine, resourcePoolCompoundId, fullPath, resourcePoolName);

            // Without a definition, the service-profile step is skipped after logging. With one,
            // the service date is stamped only when the definition has a service profile.
            if (definition == null)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "definition");
                return;
            }

            Dao.ServiceProfile serviceProfileDao = Session.GetDao<Dao.ServiceProfile>();
            Model.ServiceProfile serviceProfile = serviceProfileDao.Read(definition);
            if (serviceProfile != null)
            {
                machineAccessHistoryDao.UpdateServiceDate(machine, serviceProfile);
            }
        }

        /// <summary>
        /// 稼働しているマシンの稼働履歴でグループのフルパスを更新します。
        /// </summary>
        /// <param name="machine">マシンオブジェクト。</param>
        public void UpdateRunningGroupPath(Model.Machine machine)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                Dao.MachineAccessHistory history = Session.GetDao<Dao.MachineAccessHistory>();
                // A thin write wrapper; the history DAO works out and stores the path from the
                // machine.
                history.UpdateRunningGroupPath(machine);
            });
        }

        /// <summary>
        /// プール稼働時に更新する汎用情報を更新します。
        /// </summary>
        /// <param name="machine">マシン情報</param>
        /// <param name="sdef">サーバ仕様情報。</param>
        private void UpdatePoolMachineStatus(Model.Machine machine, Model.ServerDefinition sdef)
        {
            MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
            // The pool date goes into the history before the machine's own fields change.
            machineAccessHistoryDao.UpdatePoolDate(machine);
            machine.RunningStatus = RunningStatus.NotRunning;
            machine.EventPolicyStatus = EventPolicyStatus.None;
            // Service and Dpm bits are cleared with XOR, which toggles, so each is guarded by a
            // check that the bit is set. Without the guard, an unset bit would be switched on.
            if ((machine.MachineSubType & MachineSubType.Service) > 0)
            {
                machine.MachineSubType ^= MachineSubType.Service;
            }

            if ((machine.ManagedSubStatus & ManagedSubStatus.Dpm) > 0)
            {
                machine.ManagedSubStatus ^= ManagedSubStatus.Dpm;
            }

            this.Update(machine);

            // The machine row is already saved by this point. Without a definition, only the
            // service-profile date is skipped.
            if (sdef == null)
            {
                LogWriter.IsNull(Utility.GetMethodName(), "sdef");
                return;
            }

            ServiceProfile serviceProfileDao = Session.GetDao<ServiceProfile>();
            Model.ServiceProfile serviceProfile = serviceProfileDao.Read(sdef);
            if (serviceProfile != null)
            {
                machineAccessHistoryDao.UpdateServiceDate(machine, serviceProfile);
            }
        }

        /// <summary>
        /// サーバグループの稼働マシン（含仮想マシンモデル）を列挙する。
        /// </summary>
        /// <param name="model">サーバグループ。</param>
        /// <returns>result先のIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateRunningAll(Model.ServerGroup model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Per the summary, running machines here include virtual machine models, unlike
                // EnumerateRunning(ServerGroup).
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateRunningAll(model);
            });
        }

        /// <summary>
        /// マシンタイプで絞り込んだマシンを列挙する
        /// </summary>
        /// <param name="type">マシンタイプ</param>
        /// <param name="permitFlag">許可フラグ</param>
        /// <returns>マシンリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(MachineType type, bool permitFlag)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                // Type, permit flag and, in the overloads below, running status and group go to
                // the adapter unchanged; none of these overloads null-checks its arguments.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(type, permitFlag);
            });
        }

        /// <summary>
        /// マシンタイプで絞り込んだマシンを列挙する
        /// </summary>
        /// <param name="type">マシンタイプ</param>
        /// <param name="permitFlag">許可フラグ</param>
        /// <param name="status">稼働状態</param>
        /// <returns>マシンリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(MachineType type, bool permitFlag, RunningStatus status)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(type, permitFlag, status);
            });
        }

        /// <summary>
        /// マシンサブタイプで絞り込んだマシンを列挙する
        /// </summary>
        /// <param name="subtype">マシンサブタイプ</param>
        /// <param name="permitFlag">許可フラグ</param>
        /// <returns>マシンリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(MachineSubType subtype, bool permitFlag)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(subtype, permitFlag);
            });
        }

        /// <summary>
        /// マシンサブタイプで絞り込んだマシンを列挙する
        /// </summary>
        /// <param name="subtype">マシンサブタイプ</param>
        /// <param name="permitFlag">許可フラグ</param>
        /// <param name="status">稼働状態</param>
        /// <returns>マシンリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(MachineSubType subtype, bool permitFlag, RunningStatus status)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(subtype, permitFlag, status);
            });
        }

        /// <summary>
        /// 設置先の検索
        /// </summary>
        /// <param name="location">設置先</param>
        /// <returns>マシン</returns>
        public Model.Machine ReadByLocation(string location)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                var methodName = Utility.GetMethodName();

                // location is not null-checked here and is handed to the adapter as given.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadByLocation(location);
            });
        }

        /// <summary>
        /// ホスト名からマシンを探します。
        /// </summary>
        /// <param name="unitName">探す際のキーとなるホスト名。</param>
        /// <returns>ホスト名に該当するパーツをもつマシンのリスト。</returns>
        public IEnumerable<Model.Machine> FindByUnitName(string unitName)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), unitName, "unitName");
                // Matches on unit name through the adapter; only the null check happens here.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).FindByUnitName(unitName);
            });
        }

        /// <summary>
        /// 物理マシン/論理物理マシン状態絞り込みで管理グループを列挙する
        /// </summary>
        /// <param name="type">マシンタイプ</param>
        /// <param name="permitFlag">許可フラグ</param>
        /// <param name="status">稼働状態</param>
        /// <param name="group">物理マシン管理グループ</param>
        /// <returns>マシンリスト</returns>
        public IEnumerable<Model.Machine> Enumerate(MachineType type, bool permitFlag, RunningStatus status, Model.PhysicalGroup group)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).Enumerate(type, permitFlag, status, group);
            });
        }

        /// <summary>
        /// サーバ仕様に設定されているIPアドレスから関連付けられているマシンを1件返す
        /// <para>関連マシンが見つからない場合はnullを返す</para>
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns>マシン</returns>
        public Model.Machine ReadRelatedToServerDefinitionByIpAddress(string ipAddress)
        {
            // Checked before ReadModel is entered, so a null address throws directly from this
            // method.
            Utility.ThrowNullException(Utility.GetMethodName(), ipAddress, "ipAddress");

            return this.ReadModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadRelatedToServerDefinitionByIpAddress(ipAddress);
            });
        }

        /// <summary>
        /// UUIDから関連付けられているマシンを1件返す
        /// <para>関連マシンが見つからない場合はnullを返す</para>
        /// </summary>
        /// <param name="convertedUuidList">UUIDのint配列</param>
        /// <returns>マシン</returns>
        public Model.Machine ReadRelatedToServerDefinitionByUuid(System.Collections.Generic.List<System.Guid> convertedUuidList)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                string name = "convertedUuidList";
                string method = Utility.GetMethodName();
                Utility.ThrowNullException(method, convertedUuidList, name);
                // Same four-element rule as ReadByUuidList, applied to the definition-related UUID
                // lookup.
                if (convertedUuidList.Count != 4)
                {
                    ArgumentException exception = new ArgumentException(name);
                    LogWriter.Exception(Utility.GetCallerMethodName(), method, exception);
                    throw exception;
                }

                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadRelatedToServerDefinitionByUuid(convertedUuidList);
            });
        }

        /// <summary>
        /// 設置先から関連付けられているマシンを列挙する
        /// </summary>
        /// <param name="location">設置先</param>
        /// <returns>マシン</returns>
        public IEnumerable<Model.Machine> EnumerateRelatedToServerDefinitionByLocation(string location)
        {
            // Checked before EnumerateModel is called, so a null location throws at call time
            // whether or not the result is enumerated later.
            Utility.ThrowNullException(Utility.GetMethodName(), location, "location");

            return this.EnumerateModel<Model.Machine>(delegate()
            {
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateRelatedToServerDefinitionByLocation(location);
            });
        }

        /// <summary>
        /// リソースプール構成マスタから消費に関連付けられているマシンを列挙する
        /// </summary>
        /// <param name="model">リソースプール構成マスタ</param>
        /// <returns>マシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateConsumed(Model.ResourcePoolCompound model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Lists machines linked as consumers of the given compound; UseServerDefinition
                // creates such links through ConnectConsume.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateConsumed(model);
            });
        }

        /// <summary>
        /// マシンに指定したプロファイルを紐づける。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="profile">プロファイル</param>
        public void Attach(Model.Machine machine, Model.MachineProfile profile)
        {
            // Both arguments are checked before ModifyModel is entered.
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            Utility.ThrowNullException(Utility.GetMethodName(), profile, "profile");
            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory = machineAccessHistoryDao.ReadLatest(machine);

                // Without a history row, no profile is created and nothing is linked; the method
                // logs and returns.
                if (machineAccessHistory == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "history");
                    return;
                }

                Model.MachineProfile newProfile = new Model.MachineProfile();
                newProfile.Copy(profile);
                // A new profile is built from a copy of the given one, with
                // ComputerSystemProfile.NamedFlag cleared, and stored as its own row. The passed
                // profile is only read.
                newProfile.ComputerSystemProfile.NamedFlag = false;
                MachineProfile machineProfileDao = Session.GetDao<MachineProfile>();
                machineProfileDao.Create(newProfile);

                // The latest history row is pointed at the new profile by id and name, then
                // machine.AccessHistory is replaced by that row.
                machineAccessHistory.MachineProfileId = newProfile.Identifier;
                machineAccessHistory.ProfileName = newProfile.ProfileName;
                machineAccessHistoryDao.Update(machineAccessHistory);

                // 稼働履歴を参照するので更新しておく
                machine.AccessHistory = machineAccessHistory;
            });
        }

        /// <summary>
        /// マシンに指定したプロファイルを変更履歴を残しつつ紐づける。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="profile">プロファイル</param>
        public void ModifySpec(Model.Machine machine, Model.MachineProfile profile)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            Utility.ThrowNullException(Utility.GetMethodName(), profile, "profile");
            this.ModifyModel(delegate()
            {
                // 稼働履歴データの世代を1つ増やす。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                // RevisionUp with true comes first, so Attach then links the new profile to
                // whichever history row is latest after the revision step. The internal RevisionUp
                // below passes false.
                machineAccessHistoryDao.RevisionUp(machine, true);
                this.Attach(machine, profile);
            });
        }

        /// <summary>
        /// 最新の稼働履歴データの世代を1つ増やす。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void RevisionUp(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            this.ModifyModel(delegate()
            {
                // 稼働履歴データの世代を1つ増やす。
                MachineAccessHistory machineAccessHistoryDao =
                    Session.GetDao<MachineAccessHistory>();
                machineAccessHistoryDao.RevisionUp(machine, false);
            });
        }

        /// <summary>
        /// マシンに電源ＯＮを反映する。
        /// </summary>
        /// <param name="machine">マシン</param>
        public void Startup(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            // The power state is saved before the history step. PowerOn is stamped only when
            // IsUpdateAllowedPowerOn allows it, but machine.AccessHistory is replaced whenever a
            // history row exists.
            machine.PowerStatus = PowerStatus.PowerOn;
            this.Update(machine);

            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory =
                    machineAccessHistoryDao.ReadLatest(machine);
                if (machineAccessHistory != null)
                {
                    if (machineAccessHistory.IsUpdateAllowedPowerOn())
                    {
                        machineAccessHistory.PowerOn = System.DateTime.UtcNow;
                        machineAccessHistoryDao.Update(machineAccessHistory);
                    }

                    // 稼働履歴を参照するので更新しておく
                    machine.AccessHistory = machineAccessHistory;
                }
            });
        }

        /// <summary>
        /// マシンに電源ＯＦＦを反映する。
        /// </summary>
        /// <param name="machine">マシン</param>
        public void Shutdown(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory =
                    machineAccessHistoryDao.ReadLatest(machine);
                if (machineAccessHistory != null)
                {
                    if (machineAccessHistory.IsUpdateAllowedPowerOff())
                    {
                        // Power-on minutes are worked out with the PowerOn type before PowerOff is
                        // stamped, while the history still has its earlier power times.
                        machineAccessHistory.CalcPowerOnMinutes(
                            Model.MachineAccessHistory.HistoryPowerType.PowerOn,
                            RevisionSetting.Up);

                        machineAccessHistory.PowerOff = System.DateTime.UtcNow;
                        machineAccessHistoryDao.Update(machineAccessHistory);
                    }

                    // 稼働履歴を参照するので更新しておく
                    machine.AccessHistory = machineAccessHistory;
                }
            });
            // In reverse order to Startup, PowerOff is saved only after the history step.
            machine.PowerStatus = PowerStatus.PowerOff;
            this.Update(machine);
        }

        /// <summary>
        /// マシンにサスペンドを反映する。
        /// </summary>
        /// <param name="machine">マシン</param>
        public void Suspend(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            // Stand_by is saved before the history step, as in Startup. The suspend time and
            // power-on minutes are written only when IsUpdateAllowedSuspend allows it.
            machine.PowerStatus = PowerStatus.Stand_by;
            this.Update(machine);

            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory =
                    machineAccessHistoryDao.ReadLatest(machine);

                if (machineAccessHistory != null)
                {
                    if (machineAccessHistory.IsUpdateAllowedSuspend())
                    {
                        machineAccessHistory.CalcPowerOnMinutes(
                            Model.MachineAccessHistory.HistoryPowerType.Suspend,
                            RevisionSetting.Up);
                        machineAccessHistory.Suspend = System.DateTime.UtcNow;
                        machineAccessHistoryDao.Update(machineAccessHistory);
                    }

                    // 稼働履歴を参照するので更新しておく
                    machine.AccessHistory = machineAccessHistory;
                }
            });
        }

        /// <summary>
        /// マシンのインストール済みソフトウェア情報の取得要求を反映する。
        /// </summary>
        /// <param name="machine">マシン</param>
        public void NotifyCollectSoftware(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory =
                    machineAccessHistoryDao.ReadLatest(machine);
                if (machineAccessHistory != null)
                {
                    // Stamped without any allowance check, unlike the power methods, whenever a
                    // history row exists.
                    machineAccessHistory.CollectSoftware = System.DateTime.UtcNow;
                    machineAccessHistoryDao.Update(machineAccessHistory);

                    // 稼働履歴を参照するので更新しておく
                    machine.AccessHistory = machineAccessHistory;
                }
            });
        }

        /// <summary>
        /// マシンに再構成要求を反映する。
        /// </summary>
        /// <param name="machine">マシン</param>
        public void Reconstruct(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            this.ModifyModel(delegate()
            {
                // 最新の稼働履歴データを取得する。
                MachineAccessHistory machineAccessHistoryDao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory machineAccessHistory =
                    machineAccessHistoryDao.ReadLatest(machine);
                if (machineAccessHistory != null)
                {
                    // Same pattern as NotifyCollectSoftware, for the Reconstruct time.
                    machineAccessHistory.Reconstruct = System.DateTime.UtcNow;
                    machineAccessHistoryDao.Update(machineAccessHistory);

                    // 稼働履歴を参照するので更新しておく
                    machine.AccessHistory = machineAccessHistory;
                }
            });
        }

        /// <summary>
        /// 名前からマシンを探します。
        /// </summary>
        /// <param name="name">探す際のキーとなる名前</param>
        /// <returns>IPアドレスに該当するパーツをもつマシンのリスト。</returns>
        public IEnumerable<Model.Machine> FindByName(string name)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), name, "name");
                // Name matching is done by the adapter. The returned sequence is deferred through
                // EnumerateModel like the other finders.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).FindByName(name);
            });
        }

        /// <summary>
        /// DeviceVlanで指定したVlanに属しているVM一覧を取得する
        /// </summary>
        /// <param name="model">DeviceVlanモデル</param>
        /// <returns>VM一覧</returns>
        public IEnumerable<Model.Machine> GetVmWithDeviceVlan(Model.DeviceVlan model)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Lists virtual machines in the given device VLAN, as chosen by the adapter's
                // GetVmWithDeviceVlan.
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetVmWithDeviceVlan(model);
            });
        }

        /// <summary>
        /// プライマリMACアドレスを取得する
        /// </summary>
        /// <param name="model">マシン</param>
        /// <returns>プライマリMACアドレス(文字列)</returns>
        public string GetPrimaryMacAddress(Model.Machine model)
        {
            return this.GetType<string>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                Parts parts = Session.GetDao<Parts>();
                // パーツ絞り込みでインデックスが効かないパターンが使われているので注意すること
                return parts.GetPrimaryMacAddress(model, PartsType.NIC);
            });
        }

        /// <summary>
        /// サーバグループ配下のVMモデルグループ直下のマシンを列挙し、DPM属性でDPMへ接続しているサーバのみ返す
        /// </summary>
        /// <param name="serverGroup">選択されたサーバグループ</param>
        /// <param name="dpmManager">DPMマネージャ</param>
        /// <returns>マシンのリスト</returns>
        public List<Model.Machine> Enumerate(Model.ServerGroup serverGroup, Model.Manager dpmManager)
        {
            return this.GetType<List<Model.Machine>>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), serverGroup, "serverGroup");
                Utility.ThrowNullException(Utility.GetMethodName(), dpmManager, "dpmManager");

                // サーバグループの取得SQL作成
                string sql = @"SELECT VIEW_MachineWithManager.* FROM FN_FindGroupInDpm(@GroupId) inner join VIEW_MachineWithManager on FN_FindGroupInDpm.ParentGroupId  = VIEW_MachineWithManager.GroupId where managerId = @ManagerId";

                SqlCommand command = Utility.CreateCommand(Session, sql);
                // Both parameters are UniqueIdentifier with size uniqueIdSize. ManagerId is bound
                // once, and GroupId is rebound for each group, so one command runs once per VM
                // model group.
                command.Parameters.Add("@GroupId", System.Data.SqlDbType.UniqueIdentifier, Machine.uniqueIdSize);
                command.Parameters.Add("@ManagerId", System.Data.SqlDbType.UniqueIdentifier, Machine.uniqueIdSize);

                // ManagerIdにマネージャのGuid設定
                command.Parameters[1].Value = dpmManager.Identifier;

                // 拡張情報Daoの用意
                ExtendedParameter epDao = null;
                List<Model.Machine> machinelist = new List<Model.Machine>();
                Dao.ServerGroup serverGroupDao = Session.GetDao<Dao.ServerGroup>();

                if (this.ExtendedParameterFlag)
                {
                    epDao = Session.GetDao<ExtendedParameter>();
                }

                // For each VM model group id under the server group, FN_FindGroupInDpm gives
                // parent group ids that are joined to VIEW_MachineWithManager for this manager.
                // Rows with a NULL Identifier are skipped, and a machine found through two groups
                // is added twice.
                foreach (Guid groupId in serverGroupDao.EnumerateVmModelGroupInParent(serverGroup.Identifier))
                {
                    command.Parameters[0].Value = groupId;
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            if (!reader.IsDBNull(reader.GetOrdinal("Identifier")))
                            {
                                // Rows are built straight from ModelReader.Machine, without the
                                // adapter's ReadAll step that Search uses.
                                machinelist.Add(Adapter.ModelReader.Machine(reader, epDao));
                            }
                        }
                    }
                }

                // 名前でソートをしておく
                machinelist.Sort(delegate(Model.Machine machine1, Model.Machine machine2)
                {
                    // Sorted by Name with string.Compare, which is culture-sensitive and puts null
                    // names first.
                    return string.Compare(machine1.Name, machine2.Name);
                });

                return machinelist;
            });
        }

        /// <summary>
        /// 機器とマシンを接続する。
        /// </summary>
        /// <param name="primary">マスター。</param>
        /// <param name="secondaryList">セカンダリ列挙データ。</param>
        public void Connect(Model.Machine primary, IEnumerable<Model.Machine> secondaryList)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), primary, "primary");
                Utility.ThrowNullException(Utility.GetMethodName(), secondaryList, "secondaryList");

                MachineRelation machineRelationDao =
                    Session.GetDao<MachineRelation>();
                foreach (Model.Machine element in secondaryList)
                {
                    Model.MachineRelation relation =
                        new Model.MachineRelation(
                            primary.Identifier,
                            element.Identifier);
                    // One MachineRelation per secondary, keyed primary first. Disconnect below
                    // deletes with the same key order.
                    machineRelationDao.Create(relation);
                }
            });
        }

        /// <summary>
        /// 機器とマシンの接続を解除する。
        /// </summary>
        /// <param name="primary">マスター。</param>
        /// <param name="secondaryList">セカンダリ列挙データ。</param>
        public void Disconnect(Model.Machine primary, IEnumerable<Model.Machine> secondaryList)
        {
            this.ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), primary, "primary");
                Utility.ThrowNullException(Utility.GetMethodName(), secondaryList, "secondaryList");

                MachineRelation machineRelationDao = Session.GetDao<MachineRelation>();
                foreach (Model.Machine element in secondaryList)
                {
                    Model.MachineRelation relation = new Model.MachineRelation(primary.Identifier, element.Identifier);
                    machineRelationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// 指定したROMUUID配列にマッチするマシン情報を返す。
        /// </summary>
        /// <param name="convertedExtendedUuidList">拡張UUIDのint配列</param>
        /// <returns>マシン情報</returns>
        public Model.Machine ReadByExtendedUuidList(System.Collections.Generic.List<Guid> convertedExtendedUuidList)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                string name = "convertedExtendedUuidList";
                string method = Utility.GetMethodName();
                Utility.ThrowNullException(method, convertedExtendedUuidList, name);
                // Same four-element rule as the other UUID-list lookups, applied to the extended
                // UUID list.
                if (convertedExtendedUuidList.Count != 4)
                {
                    ArgumentException exception = new ArgumentException(name);
                    LogWriter.Exception(Utility.GetCallerMethodName(), method, exception);
                    throw exception;
                }

                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).ReadByExtendedUuidList(convertedExtendedUuidList);
            });
        }

        /// <summary>
        /// マシンに該当するマスターマシンを返す
        /// </summary>
        /// <param name="secondary">対象になるマシン</param>
        /// <returns>マスターマシン</returns>
        public Model.Machine GetMaster(Model.Machine secondary)
        {
            return this.ReadModel<Model.Machine>(delegate()
            {
                // The name reported on a null argument is "model", here and in EnumerateSlave.
                Utility.ThrowNullException(Utility.GetMethodName(), secondary, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).GetMaster(secondary);
            });
        }

        /// <summary>
        /// 機器に該当するセカンダリマシンを列挙する
        /// </summary>
        /// <param name="primary">対象になる機器</param>
        /// <returns>セカンダリマシンのIEnumerable</returns>
        public IEnumerable<Model.Machine> EnumerateSlave(Model.Machine primary)
        {
            return this.EnumerateModel<Model.Machine>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), primary, "model");
                return ((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateSlave(primary);
            });
        }

        /// <summary>
        /// 指定したマシンに紐付く親「マネージャ」リソースのGUIDを返す。
        /// </summary>
        /// <param name="MachineId">マネージャに紐付いた資源ID</param>
        /// <returns>アカウントのIEnumerable</returns>
        public IEnumerable<Guid> EnumerateParentResourceId(Guid MachineId)
        {
            return this.EnumerateType<Guid>(delegate()
            {
                // The groups the machine runs in, nearest first (its model, up to the category), then its managers.
                List<Guid> ids = new List<Guid>();
                Model.Machine machine = this.Read(MachineId);
                // A missing machine, or one without a server definition, adds no group ids; only
                // the adapter's ids follow.
                Model.ServerDefinition sdef = machine == null ? null : Session.GetDao<ServerDefinition>().Read(machine);
                ServerGroup groupDao = Session.GetDao<ServerGroup>();
                // Starts at the group the definition runs in (GetRunning) and climbs through
                // GetParent until it returns null.
                for (Model.ServerGroup group = sdef == null ? null : groupDao.GetRunning(sdef); group != null; group = groupDao.GetParent(group))
                {
                    ids.Add(group.Identifier);
                }
                // The adapter's ids are appended after the group ids, so the nearest group comes
                // first. Duplicates are not removed.
                ids.AddRange(((Adapter.MachineTableAdapters.TBL_MachineTableAdapter)this.TableAdapter).EnumerateParentResourceId(MachineId));
                return ids;
            });
        }
    }
}
