/*
 * Reconciles CMDB entities of one model type with structures read from the VM environment, and
 * links each entity to a parent model of type TUpperModel. CreateWork and UpdateWork run a fixed
 * pipeline. First a scan records planned creates and target/update pairs in the controller's
 * cache. SearchSameStructure then turns planned creates into updates when a match exists in the
 * recycle bin or among existing entities. The build step queues create, connect and update
 * requests, recycle-bin items are purged, and the queued requests are committed. Subclasses supply
 * entity CRUD, the equality predicates and hooks for lower structures, while all shared state
 * (cache, recycle bin, connect records, policy, reservations) lives in the CmdbController held in
 * the cmdb field.
 */
namespace ZenvoNor.Provider.VM
{
	using System;
	using System.Collections.Generic;
	using ZenvoNor.Model;

	/// <summary>
	/// TStructure wraps one TModel plus the bookkeeping the methods below use, namely ElementId,
	/// AppearedPlaces, CreateFlag and in-use flags; TUpperModel is the parent that structures are
	/// connected to or disconnected from.
	/// </summary>
	abstract class StructureBuilderBase<TModel, TStructure, TUpperModel> : ICmdbControllerHolder
		where TModel : ModelBase, new()
		where TStructure : StructureBase<TModel>
		where TUpperModel : ModelBase, new()
	{
		private CmdbController cmdb;

		// ======== Abstract Methods ========
		protected abstract void CreateEntity(TModel model);
		protected abstract void DeleteEntity(TModel model);
		protected abstract bool UpdateEntity(TModel target, TModel update);
		protected abstract bool ExistsEntity(TModel model);
		public abstract TStructure ReadStructure(TModel model);

		// ======== Cmdb Accessor Methods ========
		public CmdbController Cmdb
		{
			get { return this.cmdb; }
			// Every work, scan, search and connect method dereferences this field without a null
			// check, so it must be assigned before any of them runs.
			set { this.cmdb = value; }
		}

		// ======== Work Methods ========
		protected void CreateWork(TStructure create, TUpperModel upper)
		{
			if (create == null)
			{
				return;
			}

			// Order matters: the scan fills the cache, the search converts matching creates into
			// updates, and only then does CreateStructure create what is left, so a recycled or
			// already existing element is reused instead of duplicated.
			Logger.Cmdb.Trace(Resource.Cmdb_StartCreate, create.Model);

			//既存削除をしない。
			this.cmdb.Policy.DeleteInUse = false;

			// 比較構造の作成
			this.ScanCreateStructure(create);

			// ゴミ箱検索
			this.cmdb.Builder.SearchSameStructure();

			// CMDB構築
			this.CreateStructure(create, upper);

			// ゴミ箱から完全削除
			this.cmdb.Builder.DeleteStructuresFromRecycleBin();

			// CMDB更新終了処理（リクエスト全実行）
			this.cmdb.CommitRequests();
		}

		protected void DeleteWork(TStructure target, TUpperModel upper, bool deleteInUse)
		{
			if (target == null)
			{
				return;
			}

			// Unlike CreateWork and UpdateWork there is no scan, search, purge or CommitRequests
			// here; DeleteStructure calls Disconnect and DeleteEntity directly, and deleteInUse
			// decides whether in-use targets are still deleted.
			Logger.Cmdb.Trace(Resource.Cmdb_StartDelete, target.Model);

			// 強制または異常時の削除フラグ設定
			this.cmdb.Policy.DeleteInUse = deleteInUse;

			// CMDB構築
			this.DeleteStructure(target, upper);
		}

		protected void UpdateWork(TStructure target, TStructure update)
		{
			if (target == null || update == null)
			{
				return;
			}

			// There is no CreateStructure step here; UpdateStructure is given a null upper, which
			// is what UpdateLowerStructures receives for the top level.
			Logger.Cmdb.Trace(Resource.Cmdb_StartUpdate, target.Model);

			// 既存削除をしない。
			this.cmdb.Policy.DeleteInUse = false;

			// 比較構造の作成
			this.ScanUpdateStructure(target, update);

			// ゴミ箱検索
			this.cmdb.Builder.SearchSameStructure();

			// CMDB更新
			this.UpdateStructure(target, update, default(TUpperModel));

			// ゴミ箱から完全削除
			this.cmdb.Builder.DeleteStructuresFromRecycleBin();

			// CMDB更新終了処理（リクエスト全実行）
			this.cmdb.CommitRequests();
		}

		// ======== Request Methods ========
		protected void ReserveWork(TModel target, bool reserveRequest)
		{
			// With reserveRequest false the id is only recorded as already reserved; otherwise a
			// failed Reserve throws CmdbReservationException. A null target fails on the ElementId
			// access.
			if (reserveRequest == false)
			{
				this.cmdb.AddAlreadyReserved(target.ElementId);
				return;
			}

			if (this.cmdb.Reserve(target.ElementId) == false)
			{
				throw new CmdbReservationException(
					Logger.Cmdb.Format(
						Resource.Cmdb_FailedToReserve,
						target));
			}
		}

		// ======== Connect Methods ========
		public bool Connect(TStructure target, TUpperModel upper)
		{
			if (target == null || upper == null)
			{
				return false;
			}

			// A pair already recorded in Connected returns false without running ConnectToUpper
			// again; the boolean result is what request lambdas report as "changed".
			if (this.cmdb.Connected.Contains(target.Model, upper))
			{
				return false;
			}

			this.ConnectToUpper(target, upper);

			Logger.Cmdb.Trace(Resource.Cmdb_Connected, target.Model, upper);
			this.cmdb.Connected.Add(target.Model, upper);
			return true;
		}

		protected virtual void ConnectToUpper(TStructure target, TUpperModel upper)
		{
		}

		public bool Disconnect(TStructure target, TUpperModel upper)
		{
			if (target == null || upper == null)
			{
				return false;
			}

			// Mirrors Connect, using the Disconnected record, so DisconnectFromUpper is skipped
			// for a pair already disconnected in this run.
			if (this.cmdb.Disconnected.Contains(target.Model, upper))
			{
				return false;
			}

			this.DisconnectFromUpper(target, upper);

			Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, target.Model, upper);
			this.cmdb.Disconnected.Add(target.Model, upper);
			return true;
		}

		protected virtual void DisconnectFromUpper(TStructure target, TUpperModel upper)
		{
		}

		private bool UndoDisconnect(TStructure target)
		{
			bool isChanged = false;

			// Reconnects every upper recorded as disconnected from this model; Connect checks only
			// Connected, so a pair already connected earlier in the run yields false and does not
			// count as a change.
			foreach (TUpperModel upper in this.cmdb.Disconnected.Enumerate<TUpperModel>(target.Model))
			{
				if (this.ConnectForUndo(target, upper))
				{
					isChanged = true;
				}
			}

			return isChanged;
		}

		protected virtual bool ConnectForUndo(TStructure target, TUpperModel upper)
		{
			// Subclasses can override this to reconnect differently during undo; the default is a
			// plain Connect.
			return this.Connect(target, upper);
		}

		// ======== CRUD Methods (Target Entity) ========
		private bool Create(TStructure create)
		{
			//DBに反映を行う。
			this.CreateEntity(create.Model);
			// Creation always reports a change, unlike Update, which can report that nothing
			// changed.
			Logger.Cmdb.Trace(Resource.Cmdb_Created, create.Model);
			return true;
		}

		private void Delete(TStructure target)
		{
			this.DeleteEntity(target.Model);
			Logger.Cmdb.Trace(Resource.Cmdb_Deleted, target.Model);
		}

		private bool Update(TStructure target, TStructure update)
		{
			// UpdateEntity returning false means the target already matched the update, so only a
			// skip is logged and no change is reported.
			if (this.UpdateEntity(target.Model, update.Model) == false)
			{
				Logger.Cmdb.Trace(Resource.Cmdb_SkipUpdate, target.Model);
				return false;
			}

			Logger.Cmdb.Trace(Resource.Cmdb_Updated, target.Model);

			return true;
		}

		// ======== CRUD Methods (Storing) ========
		public void ScanCreateStructures(ICollection<TStructure> createCollection)
		{
			// A null collection throws on enumeration, and null entries are ignored by
			// ScanCreateStructure.
			foreach (TStructure create in createCollection)
			{
				this.ScanCreateStructure(create);
			}
		}

		public void ScanCreateStructure(TStructure create)
		{
			if (create == null)
			{
				return;
			}

			// The priority is set before caching, and lower structures are scanned after their
			// parent is added.
			this.SetCreatePriority(create);

			this.cmdb.Cache.AddCreate<TModel, TStructure>(create, this.IsSameForCreate);

			this.ScanCreateLowerStructures(create);
		}

		protected virtual void ScanCreateLowerStructures(TStructure create)
		{
		}

		protected virtual void SetCreatePriority(TStructure create)
		{
		}

		public void ScanUpdateStructures(TStructure target, TStructure update, TUpperModel upper)
		{
			// A null target or update becomes an empty list, so for example a null target makes
			// the update a new create in the collection overload.
			List<TStructure> targetCollection = new List<TStructure>();
			if (target != null)
			{
				targetCollection.Add(target);
			}

			List<TStructure> updateCollection = new List<TStructure>();
			if (update != null)
			{
				updateCollection.Add(update);
			}

			this.ScanUpdateStructures(targetCollection, updateCollection, upper);
		}

		public void ScanUpdateStructures(ICollection<TStructure> targetCollection, ICollection<TStructure> updateCollection, TUpperModel upper)
		{
			// 引数チェック
			if (targetCollection == null || updateCollection == null)
			{
				return;
			}

			// Holds update-side structures already paired with a target, so the second loop does
			// not treat them as new.
			HashSet<TStructure> addedTargetHashSet = new HashSet<TStructure>();
			TStructure found = default(TStructure);

			// ---------------------------------
			// CMDB - VM環境の差分検索
			// ---------------------------------
			// CMDBに存在する機能だけ読み込む
			foreach (TStructure target in targetCollection)
			{
				//VM環境に対象が存在するか検索
				found = this.SearchSameForUpdate(target, updateCollection);

				if (found == null)
				{
					// A target with no counterpart in the environment is queued for disconnection
					// and parked in the recycle bin, from which SearchSameStructure can still
					// restore it if a planned create matches it.
					this.DisconnectAndSendToRecycleBin(target, upper);
				}
				else
				{
					// VM環境の機能情報を管理する配列に保持
					addedTargetHashSet.Add(found);

					// CMDB機能の構築内容がVM環境と同じか確認
					this.ScanUpdateStructure(target, found);
				}
			}

			// -----------------------------------
			// VM環境 - CMDB機能の差分検索
			// -----------------------------------
			List<TStructure> serachResultList = new List<TStructure>();

			// 操作対象の機能でループ
			foreach (var update in updateCollection)
			{
				//CMDB機能情報が直前で作成したVM環境の機能の場合は何もしない
				if (addedTargetHashSet.Contains(update))
				{
					continue;
				}

				// 操作対象機能が利用する機能が変更されていないか検査する
				found = this.SearchSameForUpdate(update, targetCollection);
				// An update left unpaired by the first loop but still matched here is collected
				// and later removed from the caller's collection; removal is deferred because
				// updateCollection is being enumerated.
				if (found != null)
				{
					// 変更されている場合、後処理対象のリストに追加する
					serachResultList.Add(update);
					continue;
				}

				// 操作対機能が新規作成の機能のため、作成機能の作成
				update.AppearedPlaces.Add(upper.ElementId);
				this.ScanCreateStructure(update);
			}

			// 変更された機能をリストから削除する
			foreach (TStructure searchResult in serachResultList)
			{
				// This mutates the collection the caller passed in.
				updateCollection.Remove(searchResult);
			}
		}

		protected virtual void DisconnectAndSendToRecycleBin(TStructure target, TUpperModel upper)
		{
			// The disconnect is queued under the target's ElementId rather than run now.
			this.cmdb.Request(target.ElementId, target.Model, () => this.Disconnect(target, upper));
			this.cmdb.RecycleBin.Send(target);
		}

		public void ScanUpdateStructuresWithoutDisconnect(ICollection<TStructure> targetCollection, ICollection<TStructure> updateCollection, TUpperModel upper)
		{
			// 引数チェック
			if (targetCollection == null || updateCollection == null)
			{
				return;
			}

			// VM環境 - CMDBの差分検索
			TStructure found = default(TStructure);

			// Only the update side is walked: targets without a counterpart are neither
			// disconnected nor recycled, and matches are paired with the target first.
			foreach (TStructure update in updateCollection)
			{
				found = this.SearchSameForUpdate(update, targetCollection);

				if (found == null)
				{
					update.AppearedPlaces.Add(upper.ElementId);
					this.ScanCreateStructure(update);
				}
				else
				{
					this.ScanUpdateStructure(found, update);
				}
			}
		}

		public void ScanUpdateStructure(TStructure target, TStructure update)
		{
			if (target == null || update == null)
			{
				return;
			}

			// すでに比較済みなら終了
			// （エレメントが循環参照する場所での無限ループを防ぐ）
			if (this.cmdb.Cache.ContainsUpdate(update))
			{
				// Checking the cache before adding means each update is paired only once per run,
				// even when lower-structure scans revisit it.
				return;
			}

			this.cmdb.Cache.AddUpdate<TModel, TStructure>(target, update);
			// The update takes over the existing element's id, so the ElementId pass in
			// SearchSameForUpdate and the cache lookups in CreateStructure treat it as that
			// element.
			update.ElementId = target.ElementId;

			this.ScanUpdateLowerStructures(target, update);
		}

		protected virtual void ScanUpdateLowerStructures(TStructure target, TStructure update)
		{
		}

		// ======== CMDB Controller Methods ========
		public void SearchSameStructure()
		{
			TStructure found = default(TStructure);

			// ---------------------------------
			// 「存在しないはず」の削除検索
			// ---------------------------------
			List<TStructure> dirtyCreateList = new List<TStructure>();

			// 新規作成予定の仮想IDをすべて走査
			List<TStructure> createList = this.cmdb.Cache.GetCreateList<TModel, TStructure>();
			// The hook may shrink the list before searching, and an empty list ends both phases at
			// once.
			this.FilterCreateTargetToSearch(createList);
			if (createList.Count <= 0)
			{
				return;
			}

			// 生存している仮想マシン台数分繰り返し
			foreach (TStructure create in createList)
			{
				// 削除対象リストから同じ物を探す。見つかればそれを利用し、仮想IDは削除対象が持つものに変更する
				found = this.cmdb.RecycleBin.Search<TModel, TStructure>(create,
					this.IsSameForCreate);
				// A recycled item equal for create is restored and becomes the update target, and
				// the create is dropped from the cache after the loop because createList is being
				// enumerated.
				if (found != null)
				{
					this.cmdb.RecycleBin.Restore(found);
					this.ScanUpdateStructure(found, create);
					dirtyCreateList.Add(create);
				}
			}

			// すでに処理の終わった仮想IDをリストから削除
			foreach (var dirtyCreate in dirtyCreateList)
			{
				createList.Remove(dirtyCreate);
				this.cmdb.Cache.RemoveCreate(dirtyCreate);
			}

			// ---------------------------------
			// 「すでに存在しているはず」の仮想ID探索
			// ---------------------------------
			if (createList.Count <= 0)
			{
				return;
			}

			//VM環境から全リソースをひたすら参照する。
			TStructure tmp;
			// The second phase matches still-planned creates against entities that already exist;
			// with the default EnumerateExisting, which yields nothing, this phase does no work
			// unless overridden.
			foreach (TModel model in this.EnumerateExisting())
			{
				// 「当削除対象」に登録されているものは対象外とする
				// (1) データ矛盾による異常検知
				//     対象リストは、 いわゆる「一世代前」の状態なので、
				//     整合性が取れないケースがでる。（起きる可能性はまれ）
				// (2) 前処理中とデータが併存できない
				if (this.cmdb.RecycleBin.Contains(model.ElementId))
				{
					continue;
				}

				// VM環境で検索
				found = this.SearchSameForCreate(model, createList);
				// Each existing model is paired with the first planned create it matches, so that
				// create is consumed and cannot match a second model.
				if (found == null)
				{
					continue;
				}

				//CMDB用のリソースを作成する
				tmp = this.ReadStructure(model);
				if (tmp == null)
				{
					// If ReadStructure gives nothing, the create stays planned and will be created
					// later.
					continue;
				}
				tmp.IsOuter = true;

				//実際にCMDB構築する必要はなくなったので、作成予定リストから削除する。
				this.ScanUpdateStructure(tmp, found);
				createList.Remove(found);
				this.cmdb.Cache.RemoveCreate(found);

				// 後続処理の必要がなくなったら、後処理を終了する
				if (createList.Count <= 0)
				{
					// Stops enumerating existing entities once every planned create has been
					// resolved.
					break;
				}
			}
		}

		// ダミー
		protected virtual void FilterCreateTargetToSearch(List<TStructure> createList)
		{
		}

		public void CreateStructures(ICollection<TStructure> createCollection, TUpperModel upper)
		{
			// Each structure is handled independently, so shared entries rely on the CreateFlag
			// check inside CreateStructure.
			foreach (TStructure create in createCollection)
			{
				this.CreateStructure(create, upper);
			}
		}

		public void CreateStructure(TStructure create, TUpperModel upper)
		{
			if (create == null)
			{
				return;
			}

			// 変更予定構造の確認
			TStructure found = this.cmdb.Cache.GetUpdate<TModel, TStructure>(create);
			// A structure paired in the update cache is never created. A request connects it and,
			// when the subclass opts in through UpdateAlreadyCreated and the pair are distinct
			// objects, copies the update into found. The request is keyed by the id only when
			// found was restored from the recycle bin, otherwise by Guid.Empty.
			if (found != null)
			{
				create.ElementId = found.ElementId;
				this.cmdb.Request(
					this.cmdb.RecycleBin.IsRestored(found) ? create.ElementId : Guid.Empty,
					create.Model,
					() =>
					{
						bool isChanged = this.Connect(create, upper);
						if (found != create
							&& this.UpdateAlreadyCreated(create))
						{
							isChanged |= this.Update(found, create);
						}

						return isChanged;
					});

				this.UpdateStructure(found, create, upper);
				return;
			}

			// 新規作成予定構造の確認
			if (this.DisableCreate)
			{
				// With creation disabled, unpaired structures are dropped silently.
				return;
			}

			found = this.cmdb.Cache.GetCreate<TModel, TStructure>(create, this.IsSameForCreate);
			// Reaching this throw means the structure was never scanned for create and has no
			// update pairing, so CreateStructure must follow a scan.
			if (found == null)
			{
				//ここに来たら明らかな異常。
				//ここに来たのはInternal Errorなので、明確にメッセージを出力しておく。
				throw new CmdbOperationException("Internal Error");
			}

			// Another structure that maps to the same cache entry has already queued its creation,
			// so this one is only connected (and optionally updated). Its ElementId is read from
			// found inside the lambda, when the request runs.
			if (found.CreateFlag)
			{
				this.cmdb.Request(
					Guid.Empty,
					create.Model,
					() =>
					{
						create.ElementId = found.ElementId;
						bool isChanged = this.Connect(create, upper);
						if (found != create
							&& this.UpdateAlreadyCreated(create))
						{
							isChanged |= this.Update(found, create);
						}

						return isChanged;
					});

				return;
			}

			// The first structure for an entry queues creation of the cached entry, copies its id
			// and connects it. CreateFlag is set immediately, outside the lambda, so later
			// structures mapping to the same entry in this pass take the branch above.
			this.cmdb.Request(Guid.Empty, create.Model, () =>
			{
				this.Create(found);
				create.ElementId = found.ElementId;

				this.Connect(create, upper);

				return true;
			});
			found.CreateFlag = true;

			// 下位の機能を構築する
			this.CreateLowerStructures(found, upper);
		}

		protected virtual void CreateLowerStructures(TStructure create, TUpperModel upper)
		{
		}

		protected virtual bool DisableCreate
		{
			get { return false; }
		}

		protected virtual bool UpdateAlreadyCreated(TStructure create)
		{
			return false;
		}

		public void DeleteStructures(ICollection<TStructure> targetCollection, TUpperModel upper)
		{
			foreach (TStructure target in targetCollection)
			{
				this.DeleteStructure(target, upper);
			}
		}

		//DB上には住んでいないという判断ならば、既存はずす必要は無い。
		//仮想ID作成型ののときだけ必要。(未インプリ？）
		public void DeleteStructure(TStructure target, TUpperModel upper)
		{
			// The order of the checks matters: disabled delete, restored items (only
			// disconnected), the undeletable-in-use guard, existence, then disconnect, the in-use
			// test and deletability.
			if (target == null)
			{
				return;
			}

			if (this.DisableDelete)
			{
				return;
			}

			// ゴミ箱に入れた機能は今すぐ削除しない
			if (this.cmdb.RecycleBin.IsRestored(target))
			{
				this.Disconnect(target, upper);
				return;
			}

			// リオーダー処理と組み合わせ時に無限ループ回避
			if (this.cmdb.IsUndeletableInUse(target))
			{
				return;
			}

			// 既存確認。
			if (this.ExistsEntity(target.Model) == false)
			{
				//DBになかったということ。
				//ステータスが変わったものをDBからすでに抹消している状況。
				//つまり何もしなくてよい。下を削除にいくだけでよい。
				this.DeleteLowerStructures(target);
				return;
			}

			// 切断要求
			this.Disconnect(target, upper);

			// 削除可能性検査
			bool isDeletable = this.IsDeletable(target.Model);
			// CreateWork and UpdateWork set DeleteInUse to false, so during their recycle-bin
			// purge in-use targets are always kept.
			if (this.cmdb.Policy.DeleteInUse == false
				&& this.IsDeleteTargetInUse(target))
			{
				Logger.Cmdb.Trace(Resource.Cmdb_SkipDeleteInUse, target.Model);

				// 切断した関係を元に戻す
				this.UndoDisconnect(target);

				// Example: a lost target that IsDeletable also approves is marked with both
				// UnderControlLost and UnderControlDeleteRequest; if neither applies, MarkStatus
				// is not called.
				bool isLost = this.IsDeleteTargetLost(target.Model);
				ManagedSubStatus markedStatus = ManagedSubStatus.None;
				if (isLost)
				{
					markedStatus |= ManagedSubStatus.UnderControlLost;
				}

				if (isDeletable)
				{
					markedStatus |= ManagedSubStatus.UnderControlDeleteRequest;
				}

				if (markedStatus != ManagedSubStatus.None)
				{
					this.MarkStatus(target.Model, markedStatus);
				}

				// 使用中に見つかってスキップした機能を保存
				this.cmdb.AddUndeletableInUse(target);
				this.CleanupInUse(target);

				return;
			}

			if (isDeletable == false)
			{
				// In this branch the disconnect done above is not undone.
				Logger.Cmdb.Trace(Resource.Cmdb_SkipDeleteNotDeletable, target.Model);
				this.CleanupNotDeletable(target);

				return;
			}

			// The entity is deleted before its lower structures are visited.
			this.Delete(target);

			this.DeleteLowerStructures(target);
		}

		protected virtual void DeleteLowerStructures(TStructure target)
		{
		}

		protected virtual bool DisableDelete
		{
			get { return false; }
		}

		protected virtual bool IsDeletable(TModel target)
		{
			return true;
		}

		public virtual void CleanupNotDeletable(TStructure target)
		{
		}

		public bool IsDeleteTargetInUse(TStructure structure)
		{
			// A restored structure is never in use. Otherwise CheckDeleteTargetInUse is consulted
			// only while CheckedInUse is false, and the stored IsInUse is returned.
			if (this.cmdb.RecycleBin.IsRestored(structure))
			{
				return false;
			}

			if (structure.CheckedInUse == false)
			{
				structure.IsInUse = this.CheckDeleteTargetInUse(structure);
				//ここは逆回転型の想定。
			}

			return structure.IsInUse;
		}

		protected virtual bool CheckDeleteTargetInUse(TStructure target)
		{
			return false;
		}

		protected virtual bool IsDeleteTargetLost(TModel model)
		{
			return false;
		}

		public virtual void CleanupInUse(TStructure target)
		{
		}

		protected virtual void MarkStatus(TModel model, ManagedSubStatus status)
		{
		}

		//DB上になくて、変更がある。
		//=====>今のST環境の話なので、Createしなおす。
		public void UpdateStructures(TStructure target, TStructure update, TUpperModel upper, bool enableUpdate)
		{
			// As with ScanUpdateStructures, null arguments become empty lists before the
			// collection overload runs.
			List<TStructure> targetCollection = new List<TStructure>();

			if (target != null)
			{
				targetCollection.Add(target);
			}

			List<TStructure> updateCollection = new List<TStructure>();
			if (update != null)
			{
				updateCollection.Add(update);
			}

			this.UpdateStructures(targetCollection, updateCollection, upper, enableUpdate);
		}

		// target => update を行う
		public void UpdateStructures(ICollection<TStructure> targetCollection, ICollection<TStructure> updateCollection, TUpperModel upper, bool enableUpdate)
		{
			// 引数チェック
			if (targetCollection == null || updateCollection == null)
			{
				return;
			}

			TStructure target = default(TStructure);

			// 操作対象機能でループ
			foreach (TStructure update in updateCollection)
			{
				// 作成した機能を参照する場合 == 新規作成
				if (update.AppearedPlaces.Contains(upper.ElementId))
				{
					// 新規作成処理
					this.CreateStructure(update, upper);
					continue;
				}

				// 編集済み機能テーブルから該当する機能を取得
				target = this.cmdb.Cache.GetUpdate<TModel, TStructure>(update);
				// The cached pairing is used only when its target belongs to this collection;
				// otherwise the search below decides.
				if (target != null && targetCollection.Contains(target))
				{
					// 編集済み機能操作処理
					if (enableUpdate)
					{
						this.UpdateStructure(target, update, upper);
					}

					continue;
				}

				// VM環境機能テーブルから番１を取得
				target = this.SearchSameForUpdate(update, targetCollection);
				// With enableUpdate false, only creations happen and matched pairs are left as
				// they are.
				if (target == null)
				{
					// 新規作成処理
					this.CreateStructure(update, upper);
					continue;
				}

				// 編集処理
				if (enableUpdate)
				{
					this.UpdateStructure(target, update, upper);
				}
			}
		}

		private void UpdateStructure(TStructure target, TStructure update, TUpperModel upper)
		{
			// Null target or update is ignored.
			if (target == null || update == null)
			{
				return;
			}

			// 更新スキップチェック。下位更新はスキップしない
			if (this.SkipUpdate(target, update))
			{
				// Returning here also skips UpdateLowerStructures, so lower structures are not
				// visited for a skipped pair.
				Logger.Cmdb.Trace(Resource.Cmdb_SkipUpdate, target.Model);
				return;
			}

			// スキップしない場合＝上につながっているかもしれない場合
			// そのため、下位を辿る前に当該機能の更新をする必要がある
			this.cmdb.Commit(target.Model, target.ElementId, () => this.Update(target, update));

			// 機能固有の更新
			this.UpdateLowerStructures(target, update, upper);
		}

		protected virtual void UpdateLowerStructures(TStructure target, TStructure update, TUpperModel upper)
		{
		}

		protected virtual bool SkipUpdate(TStructure target, TStructure update)
		{
			return false;
		}

		//ゴミ箱リソースを完全削除する。
		public void DeleteStructuresFromRecycleBin()
		{
			// For each item the hook runs, a delete request is queued with the structure's id
			// collection, and the item leaves the bin. The queued DeleteStructure gets a null
			// upper, so Disconnect returns false and no disconnect hook runs.
			foreach (TStructure target in this.cmdb.RecycleBin.GetItemsToDelete<TModel, TStructure>())
			{
				this.PrepareDeleteFromRecycleBin(target);
				this.RequestDeleteStructure(target);
				this.cmdb.RecycleBin.Remove(target);
			}
		}

		private void RequestDeleteStructure(TStructure target)
		{
			this.cmdb.Request(
				target.ElementId,
				target.Model,
				target.ElementIdCollection,
				() =>
				{
					this.DeleteStructure(target, default(TUpperModel));
					return true;
				});
		}

		protected virtual void PrepareDeleteFromRecycleBin(TStructure target)
		{
		}

		// ================================
		// 比較検索
		// ================================
		// 高速化の勘所：対象数が減る（データ設計の勘所）条件を整理しておくこと
		// 共通の高速化の勘所：1.広く浅く 2.広く狭く 3.全探索
		public virtual bool IsSameForCreate(TModel m, TStructure s)
		{
			if (m == null)
			{
				throw new ArgumentNullException("m");
			}

			if (s == null)
			{
				throw new ArgumentNullException("s");
			}

			// With these defaults no two structures are ever equal for create or update, so
			// matching in the cache, recycle bin and existing entities depends entirely on
			// overrides.
			return false;
		}

		public virtual bool IsSameForCreate(TStructure s1, TStructure s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}

			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}

			return false;
		}

		public virtual bool IsSameForUpdate(TStructure s1, TStructure s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}

			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}

			return false;
		}

		private TStructure SearchSameForCreate(TModel model, ICollection<TStructure> collection)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			foreach (TStructure create in collection)
			{
				if (this.IsSameForCreate(model, create))
				{
					// Returns the first match in enumeration order.
					return create;
				}
			}

			return default(TStructure);
		}

		public TStructure SearchSameForUpdate(TStructure structure, ICollection<TStructure> collection)
		{
			if (structure == null)
			{
				throw new ArgumentNullException("structure");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			//まずは同じものを探す。
			if (collection.Contains(structure))
			{
				// Matching runs in three passes: Contains on the collection, then a non-empty
				// ElementId (set by ScanUpdateStructure), then IsSameForUpdate on each item.
				return structure;
			}

			//次はIDで探す。
			if (structure.ElementId != Guid.Empty)
			{
				foreach (TStructure target in collection)
				{
					if (structure.ElementId == target.ElementId)
					{
						return target;
					}
				}
			}

			//最後は総当りで判定する。
			foreach (TStructure target in collection)
			{
				if (this.IsSameForUpdate(structure, target))
				{
					return target;
				}
			}

			return default(TStructure);
		}

		// ================================
		// ユーティリティー
		// ================================
		protected virtual IEnumerable<TModel> EnumerateExisting()
		{
			//やることなし。
			yield break;
		}

		//コレクションに要素がひとつでもあるならtrue
		protected bool HasElements<T>(IEnumerable<T> enumerable)
		{
			//一個試して、それでわかる。要素数は数え上げない。最速。
			foreach (T elem in enumerable)
			{
				// Returns on the first element, so at most one item is enumerated.
				return true;
			}

			//最後までLoopがなければfalse
			return false;
		}

		//Extended Parameter 適材適所。
		protected bool RefreshExtendedParameters(TModel target, TModel update)
		{
			bool isChanged = false;

			//差分検出に利用する必要があるもの（容量等）
			foreach (KeyValuePair<string, string> kv in update.ExtendedParameters)
			{
				//都度都度詰める必要があるもの。機能固有の領域とか。

				if (target.ExtendedParameters.ContainsKey(kv.Key) == false
					|| target.ExtendedParameters[kv.Key] != kv.Value)
				{
					// Only keys present in update are written; keys found only in target are kept.
					// Example: target {a:1,b:2} and update {a:1,b:3,c:4} write b and c and return
					// true.
					target.ExtendedParameters[kv.Key] = kv.Value;
					isChanged = true;
				}
			}

			return isChanged;
		}

		protected bool IsSameExtendedParameters(TModel m1, TModel m2)
		{
			//差分検出に利用する必要があるもの（容量等）
			foreach (KeyValuePair<string, string> kv in m1.ExtendedParameters)
			{

				// Both directions are checked: the first loop compares values and the second only
				// checks for extra keys in m2, so {a:1} and {a:1,b:2} differ.
				if (m2.ExtendedParameters.ContainsKey(kv.Key) == false
					|| m2.ExtendedParameters[kv.Key] != kv.Value)
				{
					return false;
				}
			}

			//差分検出に利用する必要があるもの（容量等）
			foreach (KeyValuePair<string, string> kv in m2.ExtendedParameters)
			{

				if (m1.ExtendedParameters.ContainsKey(kv.Key) == false)
				{
					return false;
				}
			}

			return true;
		}

		protected bool IsEmpty(string value)
		{
			return String.IsNullOrEmpty(value);
		}

		protected bool IsVMServer(Machine machine)
		{
			// True only when every bit of the mask is set in Type.
			return (machine.Type & MachineType.VMServerVM) == MachineType.VMServerVM;
		}

		protected bool IsVM(Machine machine)
		{
			return (machine.Type & MachineType.AVM) == MachineType.AVM;
		}

		protected bool IsPartition(Machine machine)
		{
			return (machine.Type & MachineType.Partition) == MachineType.Partition;
		}

		protected bool IsLost(ManagedSubStatus status)
		{
			return (status & ManagedSubStatus.UnderControlLost) == ManagedSubStatus.UnderControlLost;
		}

		protected bool IsLostOrDeletePending(ManagedSubStatus status)
		{
			// True when either flag is set. Example: a status carrying only
			// UnderControlDeleteRequest returns true here but false from IsLost.
			return (status & (ManagedSubStatus.UnderControlLost
				| ManagedSubStatus.UnderControlDeleteRequest)) != ManagedSubStatus.None;
		}
	}
}
