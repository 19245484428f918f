/*
 * Reads storage pools and their volumes from disk array providers in one of two modes chosen in
 * the constructor. Without tags, one disk array is queried synchronously, and its pools can be
 * narrowed to a single pool id. With tags, candidate arrays come from the CMDB, and their stored
 * pools are filtered so that each pool carries every requested tag. Providers for the remaining
 * arrays all start asynchronously and are all awaited before any result is read. In tag mode, only
 * pools whose extended parameters point back to a kept stored pool id are returned, stamped with
 * the array name and serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePoolByDiskArrayId オペレーションを表します。
    /// </summary>
    internal class EnumerateStoragePoolByDiskArrayId : OperationContract<Dictionary<StorageProfile, List<DiskVolume>>>
    {
        /// <summary>
        /// StoragePoolのIDキー
        /// </summary>
        private const string STORAGEPOOL_ID = "StoragePoolIdentifier";

        /// <summary>
        /// DiskArrayのキー　名前
        /// </summary>
        private const string DISKARRAY_NAME = "DiskArrayName";

        /// <summary>
        /// DiskArrayのキー　シリアルナンバー
        /// </summary>
        private const string DISKARRAY_SERIALNUMBER = "SerialNumber";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// DiskArray識別子
        /// </summary>
        private Guid diskArrayId = Guid.Empty;

        /// <summary>
        /// 取得対象のプールID
        /// </summary>
        private String poolId;

        /// <summary>
        /// タグによる列挙の有無
        /// </summary>
        private bool enumByTag;

        /// <summary>
        /// プールタグ
        /// </summary>
        private List<String> poolTagList;

        /// <summary>
        /// 引数を記憶
        /// </summary>
        private Dictionary<string, object> optionDic;

        /// <summary>
        /// EnumerateStoragePoolByDiskArrayId オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="diskArrayId">
        /// ディスクアレイ識別子
        /// </param>
        /// <param name="poolId">取得対象のプールID</param>
        /// <param name="storagePoolTags">ストレージプールタグ</param>
        /// <param name="option">プロバイダインスタンス作成時オプション</param>
        public EnumerateStoragePoolByDiskArrayId(Guid diskArrayId, String poolId, List<String> storagePoolTags, Dictionary<string, object> option)
        {
            // An empty id leaves the field at Guid.Empty, which in tag mode means every active
            // disk array.
            if (diskArrayId != Guid.Empty)
            {
                this.diskArrayId = diskArrayId;
            }

            // A null or empty tag list selects provider mode, where a disk array id is required.
            if (storagePoolTags != null && storagePoolTags.Count != 0)
            {
                enumByTag = true;
            }

            // poolId is used only in provider mode; tag mode ignores it.
            this.poolId = poolId;
            this.poolTagList = storagePoolTags;
            // The option dictionary is passed to OperationFactory for every provider created in
            // either mode.
            this.optionDic = option;
        }

        /// <summary>
        /// 操作を実行します。
        /// </summary>
        /// <returns>
        /// ストレージプール識別子の一覧
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// ディスクアレイが見つからない場合
        /// </exception>
        protected override Dictionary<StorageProfile, List<DiskVolume>> InvokeImpl()
        {
            // The same dictionary is returned by every exit path, empty when nothing qualifies.
            var resultList = new Dictionary<StorageProfile, List<DiskVolume>>();
            
            using (var session = Cmdb.Default.GetTransaction())
            {
                var diskArrayDao = session.GetDao<Dao.DiskArray>();
                //指定無しの場合、プロバイダに依存して取得
                if (!enumByTag)
                {
                    // In provider mode, a read that yields null ends the operation with an
                    // ArgumentException naming DiskArray.
                    DiskArray diskArray = diskArrayDao.Read(diskArrayId);
                    if (diskArray == null)
                    {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                    }

                    // コマンドeceIDの処理情報を抽出
                    var operations = OperationFactory.GetStoragePool(diskArray, optionDic);
                    // A null result means there is no storage pool operation for this array, and
                    // the operation ends instead of returning empty.
                    if (operations == null)
                    {
                        Logger.DebugLogging(DLevel.ERROR, "operations == null");
                        //命令を実行できません｡デバイスまたは対象ソフトウェアが未対応のため命令した処理が動作対象外です
                        throw new ArgumentException(string.Format(Resource.ExecuteExceptionNotUsed));
                    }

                    //実施
                    operations.Invoke();
                    // Provider errors come back through the Exception property rather than being
                    // thrown by Invoke, so they are rethrown here.
                    if (operations.Exception != null)
                    {
                        throw operations.Exception;
                    }

                    foreach (var pair in operations.StoragePoolInfo)
                    {
                        // Both sides are lowered, so "Pool01" matches "pool01"; a null or empty
                        // poolId keeps every pool.
                        if (!string.IsNullOrEmpty(poolId) && pair.Key.PoolId.ToLower() != poolId.ToLower())
                        {
                            continue;
                        }

                        // Dictionary.Add throws if an equal StorageProfile key is already present.
                        resultList.Add(pair.Key, pair.Value);
                    }
                    // Provider mode returns here, so the tag code below runs only when tags were
                    // given.
                    return resultList;
                }

                List<DiskArray> diskArrayList = new List<DiskArray>();
                //ディスクアレイ指定がある場合は取得し、対象とする
                if (diskArrayId != Guid.Empty)
                {
                    var targetDiskArray = diskArrayDao.Read(diskArrayId);
                    // Unlike provider mode, an unknown id here only leaves the list empty and
                    // gives an empty result, with no exception.
                    if (targetDiskArray != null) diskArrayList.Add(targetDiskArray);
                }
                else
                {
                    //すべての有効なディスクアレイを対象とする
                    diskArrayList.AddRange(diskArrayDao.Enumerate(ManagedStatus.Active));
                }

                // No candidate arrays means no provider calls at all.
                if (diskArrayList.Count == 0)
                {
                    return resultList;
                }

                //抽出したディスクアレイのストレージプールタグでストレージプールを抽出
                List<DiskArray> validDiskArrayList = new List<DiskArray>();
                // Pool ids from all arrays go into one list; it is checked later against the
                // provider results of each array.
                List<Guid> validStoragePoolIdList = new List<Guid>();
                foreach (DiskArray diskArray in diskArrayList)
                {
                    // ストレージプールを抽出
                    var storagePoolDao = session.GetDao<Dao.StoragePool>();
                    // Only pools stored with a tag are read for each array before the tag filter
                    // runs.
                    List<StoragePool> storagePoolList = new List<StoragePool>(storagePoolDao.EnumerateWithTag(diskArray));
                    
                    //タグがある場合は絞り込み
                    foreach (var tag in this.poolTagList)
                    {
                        // Each tag narrows the list further, so a pool must carry every tag. Tags
                        // are split on single spaces: for tags "gold" and "fast", the tag "gold
                        // fast ssd" is kept and "gold" is dropped.
                        storagePoolList = new List<StoragePool>(
                                                    storagePoolList.Where(pool => pool.Tag.Split(' ').Contains( tag ))
                                          ); 
                    }

                    // Arrays with no matching pool are left out, so no provider is created for
                    // them.
                    if (storagePoolList.Count == 0)
                    {
                        continue;
                    }
                    
                    //有効なディスクアレイとして記憶してストレージプールIDのみ記憶しておく
                    validDiskArrayList.Add(diskArray);
                    // Only the identifiers are kept; they are later matched against the provider
                    // pools' StoragePoolIdentifier parameter.
                    validStoragePoolIdList.AddRange(storagePoolList.Select(pool => pool.Identifier));
                }

                // When no pool in any array matches the tags, the result is empty.
                if (validStoragePoolIdList.Count == 0)
                {
                    return resultList;
                }


                // ディスクアレイ構成プロバイダを作成
                Dictionary<DiskArray, IGetStoragePool> providerHashtable = new Dictionary<DiskArray, IGetStoragePool>();
                // Each provider starts before any is waited on, so the arrays are queried
                // concurrently.
                foreach (var diskArray in validDiskArrayList)
                {
                    // コマンドeceIDの処理情報を抽出
                    var operations = OperationFactory.GetStoragePool(diskArray, optionDic);
                    // In tag mode an array without an operation is skipped instead of failing the
                    // whole call.
                    if (operations == null)
                    {
                        Logger.DebugLogging(DLevel.ERROR, "operations is null");
                        continue;
                    }
                    providerHashtable.Add(diskArray, operations);
                    operations.InvokeAsync();
                }

                foreach (var key in providerHashtable.Values)
                {
                    // All providers finish before any result is read, so the loop below sees
                    // complete data.
                    key.WaitAsync();
                }


                //結果の記憶
                foreach (var diskArray in providerHashtable.Keys)
                {
                    // The first array with an error, in dictionary order, aborts everything. The
                    // error is wrapped in a new Exception that keeps the message and the inner
                    // exception, and results already added are discarded.
                    if (providerHashtable[diskArray].Exception != null)
                    {
                        throw new Exception(providerHashtable[diskArray].Exception.Message, providerHashtable[diskArray].Exception);
                    }

                    foreach (var storagePool in providerHashtable[diskArray].StoragePoolInfo.Keys)
                    {
                        // Provider pools with no stored identifier, or whose identifier was
                        // filtered out by the tags, are skipped; new Guid throws FormatException
                        // if the stored string is not a Guid.
                        if (!storagePool.ExtendedParameters.ContainsKey(STORAGEPOOL_ID) ||
                            !validStoragePoolIdList.Contains(new Guid(storagePool.ExtendedParameters[STORAGEPOOL_ID])))
                        {
                            //拡張パラメータにidが格納されていない場合
                            //対象となるストレージプール（タグ)でない場合はスルー
                            continue;
                        }

                        // The array name and serial number are written into the provider's own
                        // ExtendedParameters, so the returned key objects carry them.
                        storagePool.ExtendedParameters[DISKARRAY_NAME] = diskArray.Name;

                        storagePool.ExtendedParameters[DISKARRAY_SERIALNUMBER] = diskArray.SerialNumber;
                        // The volume list is taken from the same provider dictionary, keyed by the
                        // same StorageProfile object.
                        resultList.Add(storagePool, providerHashtable[diskArray].StoragePoolInfo[storagePool]);
                    }
                }
            }
            return resultList;
        }
    }
}
