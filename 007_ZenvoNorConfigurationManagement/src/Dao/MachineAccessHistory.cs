/*
 * Manages machine access-history rows as revisions: each machine has a latest revision that
 * RevisionUp or CloseRevision closes, and RevisionUp then follows it with a new open one. The
 * Update* methods stamp running, pool, service and group-path data onto that latest row. Every
 * delete path first gathers history identifiers (by machine, charged flag, age or explicit list),
 * then asks the table adapter which machine profiles are not shared, then deletes the histories
 * and then those profiles. Read paths load histories through the adapter, group them into detail
 * objects keyed by MachineId, and, for RevisionSetting.Update, mark them gathered and roll each
 * machine's revision. Other DAOs come from the same Session, and raw SQL runs on commands created
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using MachineAccessHistoryAdapter = ZenvoNor.ConfigurationManagement.Adapter.MachineAccessHistoryTableAdapters.TBL_MachineAccessHistoryTableAdapter;

    /// <summary>
    /// 台帳アクセス履歴のデータアクセスを提供するDAOクラスです。
    /// </summary>
    public class MachineAccessHistory : Element<Model.MachineAccessHistory>
    {
        #region 初期化処理
        /// <summary>
        /// Only code in this assembly can create the DAO. The table adapter is taken from the same
        /// session, so each cast of TableAdapter in this class refers to that session's adapter.
        /// </summary>
        internal MachineAccessHistory(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<MachineAccessHistoryAdapter>();
        }

        #endregion

        #region モデル操作

        /// <summary>
        /// 指定されたIDのモデルを削除します。
        /// </summary>
        /// <param name="model">モデル</param>
        public override void Delete(Model.MachineAccessHistory model)
        {
            // The null check runs before ModifyModel, so a null model fails before any profile or
            // history work starts.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // The delegate only decides whether the history's machine profile can go. An empty
            // profile id, or a profile id that reads back as null, leaves profiles untouched.
            ModifyModel((ModifyCommand)delegate
            {
                // プロファイルが参照されていなければ、プロファイルも削除する。
                if (model.MachineProfileId == Guid.Empty) { return; }

                ComputerSystemProfile profileDao = Session.GetDao<ComputerSystemProfile>();
                Model.ComputerSystemProfile profile = profileDao.Read(model.MachineProfileId);
                if (profile == null) { return; }

                bool shared = false;
                // Any history other than this one that points at the same profile marks the
                // profile as shared. For example, if histories A and B both use profile P,
                // deleting A finds B and P stays; deleting B later finds only B itself, so P is
                // deleted.
                foreach (Model.MachineAccessHistory history in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateByMachineProfile(profile.Identifier))
                {
                    if (history.Identifier != model.Identifier)
                    {
                        shared = true;
                        break;
                    }
                }

                if (!shared){ profileDao.Delete(profile); }
            });
            // The history row itself is removed by the base class after the profile decision, and
            // outside the ModifyModel delegate.
            base.Delete(model);
        }

        /// <summary>
        /// 指定されたモデルを削除します。
        /// </summary>
        /// <param name="historyIds">モデル</param>
        /// <param name="availableFlag">削除フラグ</param>
        public void Delete(List<Guid> historyIds, bool availableFlag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), historyIds, "historyIds");
            ModifyModel(delegate
            {
                // An empty list returns before any adapter call, so no lookup or delete statement
                // is issued.
                if (historyIds.Count == 0) { return; }
                // The order is profile lookup, then history delete, then profile delete, so the
                // unshared-profile list is taken while the given histories still exist. The same
                // availableFlag scopes both the lookup and the history delete.
                List<Guid> profileIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoSharedMachineProfile(historyIds, availableFlag);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineAccessHistory(historyIds, availableFlag);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineProfile(profileIdAll);
            });
        }

        #endregion

        #region IDMで使用するメソッド

        /// <summary>
        /// 指定されたマシンの、アクセス履歴を削除します。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void Delete(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                // Reads the machine's histories through a DAO fetched from the session rather than
                // through this instance.
                MachineAccessHistory historyDao = Session.GetDao<MachineAccessHistory>();
                List<Guid> idAll = new List<Guid>();
                foreach (Model.MachineAccessHistory history in historyDao.Enumerate(machine))
                {
                    idAll.Add(history.Identifier);
                }
                // The same identifier list is deleted once with availableFlag true and once with
                // false, so histories under either flag value are covered.
                Delete(idAll, true);
                Delete(idAll, false);
            });
        }

        /// <summary>
        /// 指定されたマシンの、最新の台帳アクセス履歴を取得します。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>アクセス履歴モデル、引数に null が指定された場合はnullが返却される</returns>
        internal Model.MachineAccessHistory ReadLatest(Model.Machine machine)
        {
            return ReadModel(delegate
            {
                // The null check runs inside the ReadModel delegate rather than before it.
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                return ((MachineAccessHistoryAdapter)TableAdapter).ReadLatest(machine);
            });
        }

        /// <summary>
        /// 指定されたマシンのアクセス履歴を列挙します。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>アクセス履歴モデルの列挙子</returns>
        internal IEnumerable<Model.MachineAccessHistory> Enumerate(Model.Machine machine)
        {
            return EnumerateModel(delegate
            {
                // As in ReadLatest, the null check runs inside the delegate, here at the point
                // where EnumerateModel invokes it.
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
                return ((MachineAccessHistoryAdapter)TableAdapter).Enumerate(machine.Identifier);
            });
        }

        /// <summary>
        /// 台帳アクセス履歴のリビジョンを更新します。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="modify">True:台帳の変更による採取</param>
        internal void RevisionUp(Model.Machine machine, bool modify)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                // Works on the latest history only. When none exists, the method logs and returns
                // without creating a revision.
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                if (history == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "history");
                    return;
                }

                // An open revision (no RevisionEnd) is closed with Update and saved. An already
                // closed one is left as it is, and a new revision is still built from it.
                if (!history.RevisionEnd.HasValue)
                {
                    history.CloseRevision(machine, RevisionSetting.Update);
                    dao.Update(history);
                }
                // The new revision is derived from the latest history, with the modify flag passed
                // through. It is created and becomes machine.AccessHistory, so callers see the new
                // open revision afterwards.
                Model.MachineAccessHistory newHistory = history.GetNewRevision(modify);
                dao.Create(newHistory);
                machine.AccessHistory = newHistory;
            });
        }




        /// <summary>
        /// 台帳アクセス履歴のリビジョンを更新します。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void CloseRevision(Model.Machine machine, RevisionSetting flag)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                // Returns when there is no history or it is already closed, so repeated calls
                // close a revision only once.
                if (history == null || history.RevisionEnd.HasValue) { return; }
                history.CloseRevision(machine, flag);
                // Only RevisionSetting.Update saves the closed revision. Any other flag changes
                // only the in-memory model read just above.
                if (flag == RevisionSetting.Update) { dao.Update(history); }
            });
        }

        /// <summary>
        /// 台帳アクセス履歴の実行完了日付を更新します。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void UpdateRunningDate(Model.Machine machine, Guid resourcePoolCompoundId, string groupFullPath, string resourcePoolName)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                if (history != null)
                {
                    // The running fields are written only when the history allows it.
                    // machine.AccessHistory is set to the latest history either way.
                    if (history.IsUpdateAllowedRunning())
                    {
                        // Running is stamped with the current UTC time, together with the pool and
                        // group details passed in by the caller.
                        history.Running = DateTime.UtcNow;
                        history.ResourcePoolCompoundId = resourcePoolCompoundId;
                        history.GroupPath = groupFullPath;
                        history.ResourcePoolName = resourcePoolName;
                        dao.Update(history);
                    }
                    machine.AccessHistory = history;
                }
            });
        }

        /// <summary>
        /// 台帳アクセス履歴の解放日付を更新します。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void UpdatePoolDate(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                if (history != null)
                {
                    // Pool is stamped only when the history allows it, and running minutes are
                    // calculated before Pool is overwritten with the current UTC time.
                    if (history.IsUpdateAllowedPool())
                    {
                        history.CalcRunningMinutes(RevisionSetting.Update);
                        history.Pool = DateTime.UtcNow;
                        dao.Update(history);
                    }
                    machine.AccessHistory = history;
                }
            });
        }
        /// <summary>
        /// 台帳アクセス履歴のサービス開始日時、終了日時を更新します。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void UpdateServiceDate(Model.Machine machine, Model.ServiceProfile serviceProfile)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            // Both arguments are checked before ModifyModel runs. The service dates are then
            // copied and saved without any allowance check, and nothing happens when the machine
            // has no history.
            Utility.ThrowNullException(Utility.GetMethodName(), serviceProfile, "serviceProfile");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                if (history != null)
                {
                    history.ServiceStart = serviceProfile.ServiceStartDate;
                    history.ServiceEnd = serviceProfile.ServiceEndDate;
                    dao.Update(history);
                    machine.AccessHistory = history;
                }
            });
        }


        /// <summary>
        ///  実行グループ階層パスの更新する
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void UpdateRunningGroupPath(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                Model.MachineAccessHistory history = dao.ReadLatest(machine);
                if (history == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "history");
                    return;
                }

                ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
                // The group path comes from the group the machine is running in. Without a history
                // or a running group, the method logs and returns, leaving the stored path as it
                // was.
                Model.ServerGroup running = serverGroupDao.GetRunning(machine);
                if (running == null)
                {
                    LogWriter.IsNull(Utility.GetMethodName(), "RunningModel");
                    return;
                }

                string runninggrouppath = null;
                // For a resource pool, the path is taken from its parent group. For example, a
                // pool under group G stores G's full path. If the pool has no parent, the path
                // stays null and is still saved.
                if (running.SubType == ServerGroupSubType.ResourcePool)
                {
                    Model.ServerGroup parentserverGroup = serverGroupDao.GetParent(running);
                    if (parentserverGroup != null)
                    {
                        runninggrouppath = serverGroupDao.GetGroupFullPath(parentserverGroup);
                    }
                }
                else
                {
                    // For any other subtype, the running group's own full path is used.
                    runninggrouppath = serverGroupDao.GetGroupFullPath(running);

                }
                history.GroupPath = runninggrouppath;
                dao.Update(history);
                machine.AccessHistory = history;
            });
        }
        #endregion


        #region EMで使用するメソッド

        /// <summary>
        /// 請求処理済フラグが立ったアクセス履歴を削除します。
        /// </summary>
        public void DeleteCharged()
        {
            ModifyModel((ModifyCommand)delegate
            {
                MachineAccessHistory dao = Session.GetDao<MachineAccessHistory>();
                List<Guid> historyIdAll = new List<Guid>();
                foreach (Model.MachineAccessHistory msacModel in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateCharged(true))
                {
                    // Only closed revisions (RevisionEnd set) among the charged histories are
                    // deleted, so a charged history that is still the open revision is kept.
                    if (msacModel.RevisionEnd.HasValue)
                    {
                        historyIdAll.Add(msacModel.Identifier);
                    }
                }

                // The collected list is deleted under both availableFlag values, as in
                // Delete(Model.Machine).
                Delete(historyIdAll, true);
                Delete(historyIdAll, false);
            });
        }

        /// <summary>
        /// 請求処理済フラグが立ったアクセス履歴を削除します。
        /// </summary>
        /// <param name="machineIds">マシンID配列</param>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public void DeleteChargedByMachineId(Guid[] machineIds)
        {
            ModifyModel((ModifyCommand)delegate
            {
                // Each machine id is queried for charged histories. Open ones are logged and
                // skipped, and closed ones are collected for deletion.
                Utility.ThrowNullException(Utility.GetMethodName(), machineIds, "machineIds");
                List<Guid> historyIdAll = new List<Guid>();
                foreach (Guid machineId in machineIds)
                {
                    foreach (Model.MachineAccessHistory msacModel in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateCharged(machineId, true))
                    {
                        if (!msacModel.RevisionEnd.HasValue)
                        {
                            LogWriter.IsNull(Utility.GetMethodName(), "history.RevisionEnd");
                        }
                        else
                        {
                            historyIdAll.Add(msacModel.Identifier);
                        }
                    }
                }

                Delete(historyIdAll, true);
                Delete(historyIdAll, false);
            });
        }
        /// <summary>
        /// 請求処理済フラグが立ったアクセス履歴を削除します。
        /// </summary>
        /// <param name="historyIds">アクセス履歴ID配列配列</param>
        public void DeleteChargedByHistoryId(Guid[] historyIds)
        {
            ModifyModel((ModifyCommand)delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), historyIds, "historyIds");
                List<Guid> historyIdAll = new List<Guid>();
                List<Guid> deleteHistoryIdAll = new List<Guid>();
                // The array is copied into a list for the adapter lookup. IDs the adapter does not
                // return, and histories still open, are not deleted.
                foreach (Guid id in historyIds)
                {
                    historyIdAll.Add(id);
                }
                foreach (Model.MachineAccessHistory model in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateByHistoryIds(historyIdAll))
                {
                    if (model.RevisionEnd.HasValue)
                    {
                        deleteHistoryIdAll.Add(model.Identifier);
                    }
                }

                Delete(deleteHistoryIdAll, true);
                Delete(deleteHistoryIdAll, false);

            });
        }

        /// <summary>
        /// フェッチ失敗フラグが立ったアクセス履歴が指定された日数分経過したら無条件で削除します。
        /// </summary>
        /// <param name="days">削除に使用する差日数</param>
        public void DeleteNoMachine(int days)
        {
            ModifyModel(delegate
            {
                // Zero days means no age filter: DeleteNotAvailable runs inside this delegate
                // instead of the age-based selection.
                if (days == 0)
                {
                    DeleteNotAvailable();
                    return;
                }

                // Histories that are not the latest, under flag false, are kept for deletion when
                // their RevisionEnd is more than days old.
                List<Guid> historyIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNotLatestMachineAccessHistory(false);
                List<Guid> deleteHistoryIdAll = new List<Guid>();
                SetDeleteHistoryIdAll(historyIdAll, deleteHistoryIdAll, days);

                // Latest histories under flag false are added when their Pool or DeleteMachine
                // date is more than days old. Both selections append to the same
                // deleteHistoryIdAll.
                List<Guid> latestHistoryIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateLatestMachineAccessHistory(false);
                SetDeleteHistoryIdByNoMachine(latestHistoryIdAll, deleteHistoryIdAll, days);

                // The same lookup, history delete, profile delete order as the list Delete, fixed
                // to flag false.
                List<Guid> profileIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoSharedMachineProfile(deleteHistoryIdAll, false);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineAccessHistory(deleteHistoryIdAll, false);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineProfile(profileIdAll);
            });
        }

        /// <summary>
        /// 「ガスる前フラグ」が立ったアクセス履歴が指定された日数分経過したら無条件で削除します。
        /// </summary>
        /// <param name="days">削除に使用する差日数</param>
        public void Delete(int days)
        {
            ModifyModel(delegate
            {
                // Zero days falls back to DeleteOld, which removes every non-latest history under
                // flag true regardless of age.
                if (days == 0)
                {
                    DeleteOld();
                    return;
                }

                // Only non-latest histories under flag true are considered, and latest ones are
                // never removed here. For example, with days = 30, a revision closed 31 days and 2
                // hours ago has TimeSpan.Days 31 and is deleted, while one closed 30 days and 23
                // hours ago has Days 30 and is kept.
                List<Guid> historyIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNotLatestMachineAccessHistory(true);
                List<Guid> deleteHistoryIdAll = new List<Guid>();
                SetDeleteHistoryIdAll(historyIdAll, deleteHistoryIdAll, days);

                List<Guid> profileIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoSharedMachineProfile(deleteHistoryIdAll, true);

                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineAccessHistory(deleteHistoryIdAll, true);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineProfile(profileIdAll);
            });
        }

        #endregion

        #region エンティティに対して操作を行うメソッド

        /// <summary>
        /// 台帳アクセス履歴を取得する。
        /// </summary>
        /// <param name="history">台帳アクセス履歴情報</param>
        /// <returns>台帳アクセス履歴詳細情報</returns>
        internal MachineAccessHistoryDetail GetMachineAccessHistoryDetail(Model.MachineAccessHistory history)
        {
            MachineAccessHistoryDetail results = new MachineAccessHistoryDetail();
            results.MachineAccessHistory = history;

            // プロファイル参照フラグがfalseの場合は台帳アクセス履歴情報のみ返却。
            if (this.MachineProfileFlag == false || history.MachineProfileId == Guid.Empty)
            {
                return results;
            }

            //プロファイルの値取得
            ComputerSystemProfile profileDao = Session.GetDao<ComputerSystemProfile>();
            ZenvoNor.Model.ComputerSystemProfile profileModel = profileDao.Read(history.MachineProfileId);
            // A profile id that no longer reads back leaves MachineProfile unset instead of
            // failing.
            if (profileModel != null)
            {
                MachineProfile machineProfileDao = Session.GetDao<MachineProfile>();
                results.MachineProfile = machineProfileDao.GetMachineProfile(profileModel);
            }
            return results;
        }

        /// <summary>
        /// 台帳アクセス履歴詳細情報を列挙する。
        /// </summary>
        /// <param name="histories">台帳アクセス履歴情報の列挙</param>
        /// <param name="type">処理区分</param>
        /// <returns>台帳アクセス履歴詳細情報</returns>
        internal Dictionary<Guid, List<MachineAccessHistoryDetail>> GetHistoryDetails(IList<Model.MachineAccessHistory> histories,
                                                RevisionSetting type)
        {
            Dictionary<Guid, List<MachineAccessHistoryDetail>> detailsDic = new Dictionary<Guid, List<MachineAccessHistoryDetail>>();
            List<Guid> idAll = new List<Guid>();
            
            MachineAccessHistoryDetail detail;
            List<MachineAccessHistoryDetail> detailList;

            // Groups details by MachineId in input order. For example, histories A(m1), B(m2),
            // C(m1) become {m1: [A, C], m2: [B]}, so each list ends with the last history given
            // for that machine.
            foreach (Model.MachineAccessHistory history in histories)
            {
                detail = GetMachineAccessHistoryDetail(history);
                detailList = null;
                if (detailsDic.TryGetValue(history.MachineId, out detailList))
                {
                    detailList.Add(detail);
                }
                else
                {
                    detailList = new List<MachineAccessHistoryDetail>();
                    detailList.Add(detail);
                    detailsDic.Add(history.MachineId, detailList);
                }
                idAll.Add(history.Identifier);
            }

            // None returns only the grouping. Update first stamps every listed history as gathered
            // and then rolls revisions. Start skips the gathered stamp.
            if (type == RevisionSetting.None)
            {
                return detailsDic;
            }

            if (type == RevisionSetting.Update)
            {
                SetGathered(idAll.ToArray<Guid>());
            }

            SetRevision(detailsDic, type);
            return detailsDic;
        }

        /// <summary>
        /// リビジョン情報を設定する
        /// </summary>
        /// <param name="details">アクセス履歴</param>
        /// <param name="type">処理区分</param>
        private void SetRevision(Dictionary<Guid, List<MachineAccessHistoryDetail>> details,
                                RevisionSetting type)
        {
            Machine machineResource;
            Model.Machine machine;
            Model.MachineAccessHistory lastHistory;

            machineResource = Session.GetDao<Machine>();
            // Extended parameters are turned off on the Machine DAO before the reads in the loop.
            machineResource.ExtendedParameterFlag = false;

            foreach (KeyValuePair<Guid, List<MachineAccessHistoryDetail>> pair in details)
            {
                // Entries keyed by an empty machine id, or by a machine that no longer reads back,
                // are skipped.
                if (pair.Key == Guid.Empty)
                {
                    continue;
                }

                machine = machineResource.Read(pair.Key);
                if (machine == null)
                {
                    continue;
                }

                switch (type)
                {
                    case RevisionSetting.Start:
                        if (pair.Value.Count <= 0) { continue; }
                        // Start closes the last history in each machine's list, in memory only.
                        // Nothing is saved here, so the returned details show the closed state.
                        lastHistory = pair.Value[pair.Value.Count - 1].MachineAccessHistory;
                        lastHistory.CloseRevision(machine, type);
                        break;
                    case RevisionSetting.Update:
                        // Update ignores the listed histories and calls RevisionUp, which reads
                        // the machine's latest history from the database, closes it if open and
                        // creates the next revision.
                        this.RevisionUp(machine, false);
                        break;
                    default:
                        continue;
                }
            }

        }

        /// <summary>
        /// 採取未完了フラグの立ったアクセス履歴から情報を列挙する。
        /// </summary>
        /// <returns>台帳アクセス履歴詳細情報</returns>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> Gather()
        {
            // GetType here is the delegate-taking helper called on this DAO, not the parameterless
            // Object.GetType.
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateGathered(false));
                // Ungathered histories are processed with Update, so gathering stamps them
                // gathered and rolls each machine's revision.
                return GetHistoryDetails(histories, RevisionSetting.Update);
            });
        }

        /// <summary>
        ///  指定したマシンの採取未完了フラグの立ったアクセス履歴から情報を列挙する。
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <returns>台帳アクセス履歴詳細情報</returns>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> Gather(Guid machineId)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateGathered(machineId, false));
                return GetHistoryDetails(histories, RevisionSetting.Update);
            });
        }

        /// <summary>
        /// 全てのアクセス履歴を取得します。
        /// </summary>
        /// <returns></returns>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateAll()
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).Enumerate());
                // This and the following listing methods use Start, which only closes each
                // machine's last listed history in memory and stamps nothing.
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 指定したマシンのアクセス履歴を取得します。
        /// </summary>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateAll(Guid machineId)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).Enumerate(machineId));
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 採取済みフラグでアクセス履歴を取得します。
        /// </summary>
        /// <param name="gathered">採取フラグ</param>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateGathered(bool gathered)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateGathered(gathered));
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 指定したマシンの採取済みフラグでアクセス履歴を取得します。
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <param name="gathered">採取フラグ</param>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateGathered(Guid machineId, bool gathered)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateGathered(machineId, gathered));
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 請求処理済フラグでアクセス履歴を取得します。
        /// </summary>
        /// <param name="charged">請求処理済フラグ</param>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateCharged(bool charged)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateCharged(charged));
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 指定したマシンの請求処理済フラグでアクセス履歴を取得します。
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <param name="charged">請求処理済フラグ</param>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateCharged(Guid machineId, bool charged)
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateCharged(machineId, charged));
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// フェッチ失敗フラグの立ったアクセス履歴を取得します。
        /// </summary>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateNoMachine()
        {
            return GetType(delegate
            {
                List<Model.MachineAccessHistory> histories = new List<Model.MachineAccessHistory>(
                    ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoMachine());
                return GetHistoryDetails(histories, RevisionSetting.Start);
            });
        }

        /// <summary>
        /// 登録作業失敗フラグが立ったアクセス履歴を削除します。
        /// </summary>
        public void DeleteNotAvailable()
        {
            // When called from DeleteNoMachine, this runs inside that method's ModifyModel
            // delegate. It follows the same lookup, history delete, profile delete order with flag
            // false.
            List<Guid> historIdAll = new List<Guid>();
            foreach (Model.MachineAccessHistory model
              in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNotAvailableMachine())
            {
                historIdAll.Add(model.Identifier);
            }

            List<Guid> profileIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoSharedMachineProfile(historIdAll, false);
            ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineAccessHistory(historIdAll, false);
            ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineProfile(profileIdAll);
        }

        /// <summary>
        /// 採取済フラグを立てます。
        /// </summary>
        /// <param name="historyIds">履歴ID</param>
        public void SetGathered(Guid[] historyIds)
        {
            // Stamps the Gathered column with the current UTC time for the given histories.
            Utility.ThrowNullException(Utility.GetMethodName(), historyIds, "historyIds");
            SetDate(historyIds, "Gathered");
        }

        /// <summary>
        /// 請求処理済フラグを立てます。
        /// </summary>
        /// <param name="historyIds">履歴ID</param>
        public void SetCharged(Guid[] historyIds)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), historyIds, "historyIds");
            // Charged is stamped first. The revision roll below then applies only to the given IDs
            // that are currently latest histories under flag true.
            SetDate(historyIds, "Charged");

            // とりあえず最新の履歴で全台更新
            List<Guid> historyIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateLatestMachineAccessHistory(true);
            List<Guid> findLatestIdAll = new List<Guid>();
            foreach (Guid historyId in historyIds)
            {
                // Keeps only the given IDs that appear among the latest histories. For example,
                // given {H1, H2} where only H2 is latest, only H2's machine gets a new revision.
                if (IsContainHistoryId(historyId, historyIdAll))
                {
                    findLatestIdAll.Add(historyId);
                }
            }

            // マシンの情報取得した時のリビジョンを上げます。
            Machine machineResource = Session.GetDao<Machine>();
            // Each machine behind a charged latest history gets RevisionUp, so the charged
            // revision is closed and a fresh open one follows. Machines that no longer read back
            // are skipped.
            machineResource.ExtendedParameterFlag = false;
            foreach (Model.MachineAccessHistory history in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateByHistoryIds(findLatestIdAll))
            {
                Model.Machine machine = machineResource.Read(history.MachineId);
                if (machine != null)
                {
                    this.RevisionUp(machine, false);
                }
            }
        }

        /// <summary>
        /// アクセス履歴の日付を指定されたカラムに現在時刻で更新する。
        /// </summary>
        /// <param name="historyIds">アクセス履歴ID</param>
        /// <param name="columnName">カラム名</param>
        internal void SetDate(Guid[] historyIds, string columnName)
        {
            ModifyModel(delegate
            {
                // An empty array returns early, so no UPDATE with an empty IN list is built.
                if (historyIds.Length == 0) { return; }

                // Builds a quoted, comma-separated list. For example, two IDs give 'id1','id2'.
                StringBuilder setting = new StringBuilder();
                foreach (Guid id in historyIds)
                {
                    if (setting.Length == 0)
                    {
                        setting.AppendFormat("'{0}'", id.ToString());
                    }
                    else
                    {
                        setting.AppendFormat(",'{0}'", id.ToString());
                    }
                }

                StringBuilder commandText = new StringBuilder();
                // READPAST makes SQL Server skip rows locked by other transactions, so those rows
                // are left unstamped by this statement.
                commandText.AppendFormat("UPDATE TBL_MachineAccessHistory WITH (READPAST) SET ");
                // columnName goes into the statement as given; the callers in this class pass
                // Gathered or Charged.
                commandText.AppendFormat("{0} = GETUTCDATE() WHERE Identifier IN ({1})", columnName, setting.ToString());

                using (SqlCommand query = Utility.CreateQuery(Session))
                {
                    query.CommandText = commandText.ToString();
                    query.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// 「ガスる前フラグ」が立ったアクセス履歴を削除します。
        /// </summary>
        public void DeleteOld()
        {
            ModifyModel(delegate
            {
                // Takes every non-latest history under flag true, with no age filter, and deletes
                // it along with profiles that are no longer shared.
                List<Guid> historyIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNotLatestMachineAccessHistory(true);
                List<Guid> profileIdAll = ((MachineAccessHistoryAdapter)TableAdapter).EnumerateNoSharedMachineProfile(historyIdAll, true);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineAccessHistory(historyIdAll, true);
                ((MachineAccessHistoryAdapter)TableAdapter).DeleteMachineProfile(profileIdAll);
            });
        }

        /// <summary>
        /// マシン削除日を設定します（アクセス履歴取得時の処理）。
        /// </summary>
        /// <param name="machine">マシン</param>
        internal void UpdateDeleteMachineDate(Model.Machine machine)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");
            ModifyModel(delegate
            {
                // Stamps DeleteMachine with the current UTC time on every history row of the
                // machine. This is the date that the no-machine cleanup measures against.
                StringBuilder commandText = new StringBuilder();
                commandText.AppendFormat("UPDATE TBL_MachineAccessHistory WITH (READPAST) ");
                commandText.AppendFormat("SET DeleteMachine = GETUTCDATE() WHERE MachineId = @MachineId");
                using (SqlCommand query = Utility.CreateQuery(Session))
                {
                    query.CommandText = commandText.ToString();
                    // The machine id is sent as a parameter rather than placed into the text.
                    query.Parameters.AddWithValue("@MachineId", machine.Identifier);
                    query.ExecuteNonQuery();
                }
            });
        }
        #endregion
        #region 将来的削除したい

        /// <summary>
        /// 指定したマシンのアクセス履歴を取得します。
        /// </summary>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateAllByMachineId(Guid machineId)
        {
            // Forwards to EnumerateAll(machineId), so histories are grouped and closed in memory
            // with Start.
            return EnumerateAll(machineId);
        }
        #endregion

        #region 外部から参照できそうなところ

        /// <summary>
        /// アクセス履歴条件取得情報を取得する(出力)
        /// </summary>
        public IEnumerable<Guid> EnumerateMachineId()
        {
            return EnumerateType(delegate
            {
                // Reads MachineId values from the adapter's table through
                // Utility.EnumerateIdentifier.
                return Utility.EnumerateIdentifier(Session, TableAdapter.TableName, "MachineId");
            });
        }

        /// <summary>
        /// アクセス履歴条件取得情報を取得する(履歴IDor日付)
        /// </summary>
        private void SetDeleteHistoryIdAll(List<Guid> historyIds, List<Guid> delhistoryIds, int days)
        {
            TimeSpan timeSpan;
            // Appends to the caller's list rather than returning a new one. It relies on
            // RevisionEnd being set for the given histories. TimeSpan.Days counts whole elapsed
            // days, and only strictly more than days qualifies.
            foreach (Model.MachineAccessHistory model in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateByHistoryIds(historyIds))
            {
                timeSpan = DateTime.UtcNow - model.RevisionEnd.Value;
                if (timeSpan.Days > days)
                {
                    delhistoryIds.Add(model.Identifier);
                }
            }
        }

        /// <summary>
        /// フェッチ失敗条件取得情報を取得する(フェッチ失敗チェック)
        /// </summary>
        private void SetDeleteHistoryIdByNoMachine(List<Guid> historyIds, List<Guid> delhistoryIds, int days)
        {
            TimeSpan timeSpan;

            foreach (Model.MachineAccessHistory model in ((MachineAccessHistoryAdapter)TableAdapter).EnumerateByHistoryIds(historyIds))
            {
                // A Pool date older than days selects the history, and continue skips the
                // DeleteMachine check. Otherwise DeleteMachine decides. For example, with days =
                // 7, Pool 3 days ago and DeleteMachine 10 days ago, the history is still deleted.
                if (model.Pool != null)
                {
                    timeSpan = DateTime.UtcNow - model.Pool.Value;
                    if (timeSpan.Days > days)
                    {
                        delhistoryIds.Add(model.Identifier);
                        continue;
                    }
                }

                timeSpan = DateTime.UtcNow - model.DeleteMachine.Value;
                if (timeSpan.Days > days)
                {
                    delhistoryIds.Add(model.Identifier);
                }
            }
        }

        /// <summary>
        /// 最新の履歴か否かを判定する
        /// </summary>
        private bool IsContainHistoryId(Guid historyId, List<Guid> latestHistoryIds)
        {
            // A linear scan, so SetCharged's check costs the given IDs times the latest IDs.
            foreach (Guid latestHistoryId in latestHistoryIds)
            {
                if (historyId == latestHistoryId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// アクセス履歴件数アレイを取得する
        /// </summary>
        public IList<MachineHistorySummary> EnumerateSummary()
        {
            IList<MachineHistorySummary> machineHistorySummaryAll = new List<MachineHistorySummary>();
            MachineHistorySummary machineHistorySummary;

            foreach (MachineHistorySummaryType type in
              Enum.GetValues(typeof(MachineHistorySummaryType)))
            {
                // A new summary is created before the Unknown check, so the one made for Unknown
                // is discarded. The result has one entry per other enum value, in the order
                // Enum.GetValues returns them.
                machineHistorySummary = new MachineHistorySummary();
                if (type == MachineHistorySummaryType.Unknown) { continue; }
                SetHistorySummary(machineHistorySummary, type);
                machineHistorySummaryAll.Add(machineHistorySummary);
            }

            return machineHistorySummaryAll;
        }

        /// <summary>
        /// アクセス履歴詳細情報アレイを取得する
        /// </summary>
        internal void SetHistorySummary(MachineHistorySummary historySummary, MachineHistorySummaryType type)
        {
            try
            {
                // Each count is filled twice, with true and with false, into the same summary
                // object. Type is set only for the three handled cases.
                switch (type)
                {
                    case MachineHistorySummaryType.Machine:
                        ((MachineAccessHistoryAdapter)TableAdapter).SetMachineCounts(historySummary, true);
                        ((MachineAccessHistoryAdapter)TableAdapter).SetMachineCounts(historySummary, false);
                        historySummary.Type = type;
                        break;
                    case MachineHistorySummaryType.Records:
                        ((MachineAccessHistoryAdapter)TableAdapter).SetHistoryCounts(historySummary, true);
                        ((MachineAccessHistoryAdapter)TableAdapter).SetHistoryCounts(historySummary, false);
                        historySummary.Type = type;
                        break;
                    case MachineHistorySummaryType.Profile:
                        ((MachineAccessHistoryAdapter)TableAdapter).SetProfileCounts(historySummary, true);
                        ((MachineAccessHistoryAdapter)TableAdapter).SetProfileCounts(historySummary, false);
                        historySummary.Type = type;
                        break;
                }
            }
            catch (SqlException e)
            {
                // Only SqlException is wrapped, with its number and message, into a
                // DataAccessException. Any other exception passes through unchanged.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW,
                  e, new object[] { e.Number, e.Message });
            }
        }
        #endregion
    }
}
