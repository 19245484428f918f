/*
 * Chooses a storage pool for the volume that a StorageProfile describes before the activity runs,
 * and undoes that choice afterwards. PreProcess saves the profile's TargetGuid and then, while
 * holding ReserveStoragePool's lock, gathers candidate pools. They come either from the CMDB alone
 * or from the CMDB with sizes refreshed from each disk array. The candidates are narrowed by the
 * profile's tag keywords, and one pool is picked by its free space after other reservations. The
 * chosen array id, pool identifier and PoolId are written into the profile and a reservation is
 * recorded. PostProcess releases that reservation and restores the profile, ignoring its canceled
 * and exception arguments.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;

namespace ZenvoNor.OptimalPlacement {
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// BindDiskVolume用Activity
    /// </summary>
    public class BindDiskVolumeActivity : Activity<BindDiskVolume> {
        #region 定数定義
        /// <summary>
        /// Key under which the constructor also stores the profile in the activity's own indexer.
        /// </summary>
        private const string STORAGEPROFILE = "storageProfile";
        /// <summary>
        /// StoragePool選択用のタグを格納するExteded Parameter名
        /// </summary>
        private const string profileExtParam_Tag = "StoragePoolTag";
        /// <summary>
        /// StoragePool特定用のIDを格納するExteded Parameter名
        /// </summary>
        private const string profileExtParam_PoolKey = "StoragePoolIdentifier";
        #endregion
        
        #region メンバ変数
        /// <summary>
        /// 操作対象のStorageProfile
        /// </summary>
        ZenvoNor.Model.StorageProfile storageProfile;
        /// <summary>
        /// StoragePool決定アルゴリズムの種類
        /// </summary>
        StoragePoolSelectAlgorithm selectAlgorithm;
        /// <summary>
        /// ストレージ参照(リソースコピー)するかどうか
        /// </summary>
        bool isStorageRef;
        /// <summary>
        /// StoragePoolの残量の余裕(ボリューム最大サイズの収納に必要なもの)
        /// </summary>
        long capacitySurplus;
        /// <summary>
        /// StorageProfileで指定されたTargetGuid(DiskArrayId)のバックアップ
        /// </summary>
        System.Guid specifiedArrayId = System.Guid.Empty;
        #endregion

        // public:

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="profile">選択条件が格納されているStorageProfile(ベースボリュームのサイズ)</param>
        /// <param name="algorithm">採用するアルゴリズム</param>
        /// <param name="isStorageReference">ストレージ参照(リソースコピー)が指定されているか</param>
        /// <param name="poolCapacitySurplus">フレッシュクローンの場合、DNマッピング後の使われるためCOWボリュームのサイズ分の空きが必要</param>
        public BindDiskVolumeActivity(ZenvoNor.Model.StorageProfile profile, StoragePoolSelectAlgorithm algorithm, bool isStorageReference, long poolCapacitySurplus) {
            storageProfile = profile;
            selectAlgorithm = algorithm;
            isStorageRef = isStorageReference;
            capacitySurplus = poolCapacitySurplus;
            // The profile is kept as a field for the selection logic and is also published through
            // the indexer under STORAGEPROFILE.
            this[STORAGEPROFILE] = profile;
            // Activity label

            string profileString =
                string.Format("{0}({1}MB)=>tag:{2}/array:{3}",
                                profile.Name,
                                profile.Size,
                                profile.ExtendedParameters[profileExtParam_Tag],
                                profile.TargetGuid);
            Label = string.Format("bind disk volume:{0}", profileString);
            // The same text is used for the start, normal-end and error event log entries, so all
            // three describe the profile the same way.
            string logMessageReservationInfo = string.Format(
                                        Resource.BindDiskVolume_Execute,
                                        profileString);
                    
            SetEventLogOnStart(System.Diagnostics.EventLogEntryType.Information,
                PlacementEventId.BindDiskVolume_Start, Resource.EventLog_PartsStart, logMessageReservationInfo);

            SetEventLogOnNormalEnd(System.Diagnostics.EventLogEntryType.Information,
                PlacementEventId.BindDiskVolume_End, Resource.EventLog_PartsFinished, logMessageReservationInfo);

            SetEventLogOnError(System.Diagnostics.EventLogEntryType.Warning,
                PlacementEventId.BindDiskVolume_Error, Resource.EventLog_PartsFailed, logMessageReservationInfo);
        }
        #endregion

        #region 基底クラスオーバーライド
        /// <summary>
        /// 前処理
        /// 対象のStoragePoolを決定する処理
        /// </summary>
        protected sealed override void PreProcess() {
            // The caller's TargetGuid is saved before selectStoragePool overwrites it with the
            // chosen array's id. PostProcess puts it back, and selectStoragePool uses the saved
            // value to choose between the array-and-tag message and the tag-only message.
            specifiedArrayId = storageProfile.TargetGuid;
            selectStoragePool();
        }
        /// <summary>
        /// 後処理
        /// 
        /// </summary>
        /// <param name="canceled">中断されているか</param>
        /// <param name="exception">発生した例外</param>
        protected sealed override void PostProcess(bool canceled, System.Exception exception) {
            // Undoes everything selectStoragePool wrote. It removes the reservation, restores the
            // saved array id, drops the pool key and clears PoolId, so the profile can be selected
            // again from its original state.
            ReserveStoragePool.Release(storageProfile);
            storageProfile.TargetGuid = specifiedArrayId;
            storageProfile.ExtendedParameters.Remove(profileExtParam_PoolKey);
            storageProfile.PoolId = "";
        }
        #endregion

        // private:

        /// <summary>
        /// StoragePoolを決定する
        /// </summary>
        private void selectStoragePool() {
            // The tag is read outside the try block so that the catch block can include it in its
            // log and notification.
            string tag = storageProfile.ExtendedParameters[profileExtParam_Tag];
            ZenvoNor.Model.StoragePool tarStoragePool = null;
            try {
                
                // Reading pools, subtracting existing reservations and calling Reserve all happen
                // under one lock. Callers that take the same lock therefore cannot both count the
                // same free space between the check and the reservation.
                lock (ReserveStoragePool.LockObject) {
                    List<ZenvoNor.Model.StoragePool> poolList;
                    // Storage reference uses live sizes queried from the arrays; otherwise the
                    // sizes stored in the CMDB are used as they are.
                    if (isStorageRef) {
                        poolList = getStoragePoolFromDevice();
                    } else {
                        poolList = getStoragePoolFromCmdb();
                    }
                    var debugmsg = string.Format("ArrayId : {0} / Tag : {1}", specifiedArrayId, tag);
                    // No candidates, for example because the target array is unknown or no pool
                    // has the tags, fails the activity here before any pool is chosen.
                    if (poolList == null || poolList.Count == 0) {
                        // TargetPoolがない場合はここで終了する
                        EngineLogger.Trace5.Log("========== TargetPool EMPTY (" + debugmsg + ") ==========");
                        throw new FailOperationException(Resource.BindDiskVolume_TargetStoragePoolIsNotFound);
                    }
                    //TraceLogの出力
                    EngineLogger.Trace5.Log("========== TargetPool START (" + debugmsg + ") ==================================================");
                    foreach (var traceLogPool in poolList) {
                        EngineLogger.Trace5.Log(string.Format("Array : {0} / Pool : {1}({2}) / Size : {3}MB / Usage : {4}MB", traceLogPool.DiskArrayName, traceLogPool.Name, traceLogPool.PoolId, traceLogPool.Size, traceLogPool.Usage));
                    }
                    EngineLogger.Trace5.Log("========== TargetPool END (" + debugmsg + ") ====================================================");
                    //最適プールの取得 n件のリストから1件に絞り込む
                    tarStoragePool = getTargetStoragePool(poolList);
                    EngineLogger.Trace1.Log(ReserveStoragePool.GetReserveDataString());
                    if (tarStoragePool == null) {
                        // 条件に合うStoragePoolがない場合はここで終了する
                        throw new FailOperationException(Resource.BindDiskVolume_TargetStoragePoolIsNotFound);
                    }
                    //取得したStorageのGuidとPoolのIDの情報をセットしておく
                    storageProfile.TargetGuid = tarStoragePool.DiskArrayId;
                    // The identifier is stored as a string. getStoragePoolFromDevice parses it
                    // back with new Guid when it matches device results to cached pools.
                    storageProfile.ExtendedParameters[profileExtParam_PoolKey] = tarStoragePool.Identifier.ToString();
                    //決定したStoragePoolのPoolIdをStorageProfileのPoolIdに設定しておく(Virtualに渡す)
                    storageProfile.PoolId = tarStoragePool.PoolId;
                    // Records this profile against the chosen pool, so later GetPoolReserveSize
                    // calls for that pool subtract it until PostProcess calls Release.
                    ReserveStoragePool.Reserve(storageProfile, GetType().Name);
                }
            } 
            catch {
                // If the failure came after the profile was updated, TargetGuid here already holds
                // the chosen array rather than the caller's value. The exception is rethrown after
                // logging and notifying.
                EngineLogger.Error.Log(string.Format("Automatic selection of a storage pool by the tag was failed.{0}", string.Format("[Tag({0})] [ArrayId({1})]", tag, storageProfile.TargetGuid)));
                NotifyMessage(EventHistoryLevel.Warning, string.Format(Resource.BindDiskVolume_AutoSelectStoragePool_Failed, tag));
                throw;
            }

            unchecked {
                string msg = "";
                // An explicitly given array, saved in PreProcess, selects the message that
                // mentions both array and tag.
                if (specifiedArrayId != System.Guid.Empty) {
                    msg = Resource.BindDiskVolume_AutoSelectStoragePool_Array_Tag;
                }
                else {
                    msg = Resource.BindDiskVolume_AutoSelectStoragePool_Tag;
                }
                // The pool name is shown when it is set; otherwise the PoolId is shown.
                NotifyMessage(EventHistoryLevel.Normal, string.Format(msg, tarStoragePool.DiskArrayName, string.IsNullOrEmpty(tarStoragePool.Name) ? tarStoragePool.PoolId : tarStoragePool.Name, tag));
            }
        }
        /// <summary>
        /// 装置からStoragePoolを取得する
        /// </summary>
        /// <returns>取得したStoragePool</returns>
        private List<ZenvoNor.Model.StoragePool> getStoragePoolFromDevice() {
            // Works in two phases. First, the CMDB is read inside a transaction to find arrays and
            // tagged pools that pass the IOPS and tag filters, and those pools are cached by
            // Identifier. Then each remaining array is queried concurrently for current pool
            // figures. Only cached pools that the device reports back are returned, with their
            // sizes overwritten, so a pool the device does not report is dropped.
            List<ZenvoNor.Model.StoragePool> retStoragePoolList = new List<ZenvoNor.Model.StoragePool>();
            List<ZenvoNor.Model.DiskArray> diskArrayList = new List<DiskArray>();
            Dictionary<System.Guid, ZenvoNor.Model.StoragePool> storagePoolDictionay = new Dictionary<System.Guid, ZenvoNor.Model.StoragePool>();
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                DiskArrayDao diskArrayDao = tran.GetDao<DiskArrayDao>();
                StoragePoolDao storagePoolDao = tran.GetDao<StoragePoolDao>();
                List<ZenvoNor.Model.DiskArray> tempArrayList = new List<ZenvoNor.Model.DiskArray>();
                // A set TargetGuid limits the search to that one array. If the array is not in the
                // CMDB, the list stays empty and the caller fails.
                if (storageProfile.TargetGuid != System.Guid.Empty) {
                    ZenvoNor.Model.DiskArray da = diskArrayDao.Read(storageProfile.TargetGuid);
                    if (da != null) {
                        tempArrayList.Add(da);
                    }
                }
                else {
                    tempArrayList.AddRange(diskArrayDao.Enumerate(ManagedStatus.Online));
                }
                // The IOPS filtering applies only when the IOPS extended parameter is exactly
                // CREATE.
                bool iopsLimit = storageProfile.ExtendedParameters.ContainsKey("IOPS") && storageProfile.ExtendedParameters["IOPS"] == "CREATE";

                foreach (DiskArray diskArray in tempArrayList) {
                    // The array must have the IOPS flag among its capability bits; any other
                    // combination skips the whole array.
                    if (iopsLimit && (diskArray.UsesCapability & StorageCapability.IOPS) != StorageCapability.IOPS) {
                        EngineLogger.Trace1.Log(string.Format("IOPS Capability is off.(array={0})", diskArray.Name));
                        continue;
                    }
                    List<StoragePool> temppoolList = new List<ZenvoNor.Model.StoragePool>();
                    foreach (StoragePool pool in storagePoolDao.EnumerateWithTag(diskArray)) {
                        // With IOPS filtering, a pool is kept if either limit or reservation is
                        // enabled, and skipped only when both are off.
                        if (iopsLimit && pool.LimitEnable == false && pool.ReservationEnable == false) {
                            EngineLogger.Trace1.Log(string.Format("IOPS Disable.(array={0}, pool={1})", diskArray.Name, pool.Name));
                            continue;
                        }
                        temppoolList.Add(pool);
                    }

                    // Filtering per array lets arrays without a matching pool be skipped before
                    // any device query is made.
                    temppoolList = filterStoragePool(temppoolList);
                    if (temppoolList.Count > 0) {
                        diskArrayList.Add(diskArray);
                        //poolのIdentifierがキーになる辞書を作成しておく(後のためのキャッシュ）
                        foreach (StoragePool pool in temppoolList) {
                            storagePoolDictionay[pool.Identifier] = pool;
                        }
                    }
                }
                // Returning inside the using block still disposes the transaction.
                if (diskArrayList.Count == 0) {
                    //空のリストを返す
                    return retStoragePoolList;
                }
            } //tran
            // 装置から最新情報を取得する。
            // IOPSを取得した上で、ボリューム作成に使用しない可能性もあり、無駄な処理が発生するが、取得速度向上のため、事前に情報を取得しておく。
            Dictionary<DiskArray, IGetStoragePool> operations = new Dictionary<DiskArray, IGetStoragePool>();

            foreach (DiskArray diskArray in diskArrayList) {
                // An array that yields no operation is skipped, so none of its pools can be
                // returned.
                IGetStoragePool op = OperationFactory.GetStoragePool(diskArray, null);
                if (op == null) {
                    EngineLogger.Trace1.Log(string.Format("operations is null.(array = {0})", diskArray.Name));
                    continue;
                }
                operations.Add(diskArray, op);
                // All queries are started before any is awaited, so the total wait is roughly that
                // of the slowest array.
                op.InvokeAsync();
            }
            foreach (IGetStoragePool op in operations.Values) {
                op.WaitAsync();
            }
         
            foreach (DiskArray diskArray in operations.Keys) {
                // A failed operation is only logged; its StoragePoolInfo is still read below.
                if (operations[diskArray].Exception != null) {
                    EngineLogger.Warning.Log(string.Format("Operation failed in {0}.(message = {1})", diskArray.Name, operations[diskArray].Exception));
                }
                foreach (StorageProfile profile in operations[diskArray].StoragePoolInfo.Keys) {
                    // The device results are keyed by profiles. Only profiles that carry a pool
                    // key matching a cached pool contribute.
                    if (profile.ExtendedParameters.ContainsKey(profileExtParam_PoolKey)
                        && storagePoolDictionay.ContainsKey(new System.Guid(profile.ExtendedParameters[profileExtParam_PoolKey]))) {
                        // 装置から取得した正確なプール情報(realSize) 
                        StoragePool pool = storagePoolDictionay[new System.Guid(profile.ExtendedParameters[profileExtParam_PoolKey])];
                        //poolのサイズ(CMDB)を装置から取ったもの(正確なもの)で上書きしておく。
                        pool.Size = (long)profile.Size;
                        // The cached CMDB objects are updated in memory with the device's figures,
                        // and these are the values getTargetStoragePool uses.
                        pool.Usage = (long)profile.Usage;
                        pool.ConsumedSize = profile.ConsumedSize;
                        pool.PhysicalSize = profile.PhysicalSize;
                        retStoragePoolList.Add(pool);
                    }
                }
            }
            return retStoragePoolList;
        }
        /// <summary>
        /// CMDBからStoragePoolを取得する
        /// </summary>
        /// <returns>取得したStoragePool</returns>
        private List<ZenvoNor.Model.StoragePool> getStoragePoolFromCmdb() {
            // Uses the same array and IOPS selection as getStoragePoolFromDevice, but keeps the
            // CMDB sizes. The tag filter is applied once over the pools of all arrays.
            List<ZenvoNor.Model.StoragePool> poolList = new List<ZenvoNor.Model.StoragePool>();
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                DiskArrayDao diskArrayDao = tran.GetDao<DiskArrayDao>();
                StoragePoolDao storagePoolDao = tran.GetDao<StoragePoolDao>();
                List<ZenvoNor.Model.DiskArray> tempArrayList = new List<ZenvoNor.Model.DiskArray>();
                if (storageProfile.TargetGuid != System.Guid.Empty) {
                    DiskArray da = diskArrayDao.Read(storageProfile.TargetGuid);
                    if (da != null) {
                        tempArrayList.Add(da);
                    }
                }
                else {
                    tempArrayList.AddRange(diskArrayDao.Enumerate(ManagedStatus.Online));
                }
                bool iopsLimit = storageProfile.ExtendedParameters.ContainsKey("IOPS") && storageProfile.ExtendedParameters["IOPS"] == "CREATE";

                foreach (DiskArray diskArray in tempArrayList) {
                    if (iopsLimit && (diskArray.UsesCapability & StorageCapability.IOPS) != StorageCapability.IOPS) {
                        EngineLogger.Trace1.Log(string.Format("IOPS Capability is off.(array={0})", diskArray.Name));
                        continue;
                    }

                    foreach (StoragePool pool in storagePoolDao.EnumerateWithTag(diskArray)) {
                        if (iopsLimit && !pool.LimitEnable && !pool.ReservationEnable) {
                            EngineLogger.Trace1.Log(string.Format("IOPS Disable.(array={0}, pool={1})", diskArray.Name, pool.Name));
                            continue;
                        }
                        poolList.Add(pool);
                    }
                }
            } //tran
            return filterStoragePool(poolList);
        }
        /// <summary>
        /// StoragePoolをStorageProfileにあるタグを元に絞り込む
        /// </summary>
        /// <param name="poolList"></param>
        /// <returns>絞り込んだStoragePool</returns>
        private List<ZenvoNor.Model.StoragePool> filterStoragePool(List<ZenvoNor.Model.StoragePool> poolList) {

            // Each Tag built from the profile's tag parameter narrows the list further, so a pool
            // must carry every keyword among its space-separated Tag words. For example, keywords
            // gold and fast keep a pool tagged "ssd gold fast" and drop one tagged "gold ssd". If
            // no Tag is built, the list is returned unchanged.
            foreach (Tag tag in ZenvoNor.Model.Tag.CreateFromKeywords(storageProfile.ExtendedParameters[profileExtParam_Tag], System.Guid.Empty, ElementType.StoragePool | ElementType.DiskArray))
                poolList = new List<ZenvoNor.Model.StoragePool>(poolList.Where(pool => { return pool.Tag.Split(' ').Contains(tag.Keyword); }));

            return poolList;
        }

        /// <summary>
        /// 最適なStoragePoolを選択する
        /// </summary>
        /// <param name="poolList">StoragePool候補</param>
        /// <returns>最適なStoragePool</returns>
        private StoragePool getTargetStoragePool(List<StoragePool> poolList) {
            // The free space of each pool is its Size minus Usage minus the sizes already reserved
            // on it. A pool qualifies if its free space minus the profile Size is at least
            // capacitySurplus. For example, Size 1000, Usage 300 and reserved 200 give 500 free; a
            // profile of 400 leaves 100, which passes with a surplus of 100 but not 150.
            // SmallestUsed takes the qualifying pool with the least free space, and any other
            // algorithm takes the one with the most. Null is returned if no pool qualifies.
            ZenvoNor.Model.StoragePool tarStoragePool = null;
            Dictionary<StoragePool, long> poolInfoDic = new Dictionary<StoragePool, long>();
            //使用可能なプールサイズ(PoolSize - UsageSize)を求める
            foreach (ZenvoNor.Model.StoragePool pool in poolList) {
                poolInfoDic[pool] = pool.Size - pool.Usage - ReserveStoragePool.GetPoolReserveSize(pool.Identifier);
            }
            //アルゴリズムが取得したStoragePoolを最適だと思われる順番で返す
            if (selectAlgorithm == StoragePoolSelectAlgorithm.SmallestUsed) {
                // OrderBy and OrderByDescending are stable, so among pools with equal free space
                // the one enumerated first wins.
                tarStoragePool = poolInfoDic.Where(poolInfo => { return (poolInfo.Value - storageProfile.Size) >= capacitySurplus; })
                                                    .OrderBy(poolInfo => { return poolInfo.Value; })
                                                    .Select(poolInfo => { return poolInfo.Key; })
                                                    .FirstOrDefault();
            }
            else {
                tarStoragePool = poolInfoDic.Where(poolInfo => { return (poolInfo.Value - storageProfile.Size) >= capacitySurplus; })
                                                    .OrderByDescending(poolInfo => { return poolInfo.Value; })
                                                    .Select(poolInfo => { return poolInfo.Key; })
                                                    .FirstOrDefault();
            }
            return tarStoragePool;
        }
    }
}
