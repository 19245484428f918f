/*
 * Handles changes to and deletion of disk arrays, plus read-only queries for disk controllers and
 * disk partitions. Changes and deletions run inside TryInvokeAdministrators under a lock on the
 * type. They read current records through a configuration transaction, build action orders and run
 * them as a job, then rethrow an exception recorded in the job's action frames before returning
 * the job ID. After a successful change, UpdateDiskArray makes a second administrator call that
 * starts an information-collection job on the disk array's first manager, and it returns that
 * job's ID instead. Queries run through TryInvokeUsers, and the machine-based partition queries
 * share one helper that can turn RDM devices into LUN entries using the machine's profile.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Globalization;
using System.Threading;
using System.Linq;
using System.Net;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>ディスク装置情報を変更する。</summary>
        /// <param name="diskArray">ディスク装置の情報。</param>
        /// <param name="updatePassword">パスワード情報の更新可否。</param>
        /// <returns>ジョブID。</returns>
        [APIAttribute(Outline = "ModifyDiskArray")]
        public string UpdateDiskArray(Model.DiskArray diskArray, bool updatePassword)
        {
            // These are declared outside the delegate so the first invocation can hand the stored
            // disk array and its manager to the follow-up collection call; both stay null if the
            // delegate ends before assigning them.
            Model.DiskArray diskArrayCurrent = null;
            Model.Manager storageManager = null;

            // ディスク装置情報を変更する処理を開始する。
            string jobId = (string)TryInvokeAdministrators(new ModifyCommand(delegate
            {

                //引数チェック：ディスク装置の情報
                if (diskArray == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "diskArray"));
                }

                // The event for this request is looked up by the managed thread ID, so this code
                // must run on a thread that has an entry in activeEventList; that single event is
                // the only element passed to the job.
                UniversalConnectorEvent eventBase = activeEventList[Thread.CurrentThread.ManagedThreadId];
                Core.EventBase[] eventBaseList = new Core.EventBase[] { eventBase };
                // This stays empty unless the new IP address parses, in which case the notice log
                // ends with the address in parentheses.
                String ActOrderDescription = "";

                // The read, change and submit steps run under a lock on the type, which
                // DeleteDiskArray also takes, so a change and a deletion on this server never
                // interleave.
                lock (typeof(UniversalConnectorServer))
                {
                    // The transaction is used only for reading and is disposed before the fields
                    // are copied; the changed object goes to the action order and is not written
                    // here.
                    using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        //読み取りDaoの生成
                        ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                        ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();
                        //現在のディスク装置情報を読み取る
                        diskArrayCurrent = diskArrayDao.Read(diskArray.Identifier);

                        // 引数チェック：ストレージ装置を取得する。
                        if (diskArrayCurrent == null)
                        {
                            // An unknown identifier is reported with the same exception type and
                            // message as a null argument.
                            throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "diskArray"));
                        }

                        // The managers are copied into a list so the first one can be picked; a
                        // disk array with no manager is rejected because the collection after the
                        // change needs one.
                        System.Collections.Generic.List<Model.Manager> managerList =
                                new System.Collections.Generic.List<Model.Manager>(managerDao.Enumerate(diskArrayCurrent));

                        if (managerList.Count < 1)
                        {
                            throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray SubSystem"));
                        }

                        // Only the first manager returned by the DAO is kept, and it is used later
                        // for information collection.
                        storageManager = managerList[0];
                    }


                    // 入力されたパラメータを、設定用のストレージ装置にセットする。
                    diskArrayCurrent.IpAddress = diskArray.IpAddress;
                    diskArrayCurrent.Scope = diskArray.Scope;
                    diskArrayCurrent.UserId = diskArray.UserId;
                    diskArrayCurrent.UsesCapability = diskArray.UsesCapability;

                    // パスワードのみ、変更されていた場合、更新する
                    if (updatePassword)
                    {
                        // Only IpAddress, Scope, UserId, UsesCapability and this optional password
                        // come from the input; every other property keeps the stored value. When
                        // updatePassword is false, the stored password is kept whatever diskArray
                        // carries.
                        diskArrayCurrent.Password = Encoding.Encode(diskArray.Password);
                    }

                    IPAddress IPAddress = null;

                    if (diskArray.IpAddress != null)
                    {
                        if (Utility.IsIPAddress(diskArray.IpAddress.ToString(), out IPAddress))
                        {
                            ActOrderDescription = IPAddress.ToString();
                        }
                    }

                    Logger.DebugLogging(DLevel.DEBUGLOG_3, string.Format(CultureInfo.CurrentCulture, "ActionOrder.ModifyDiskArray: {0}", ActOrderDescription));
                    DataAccess.ManagementLog.InformationLog(eventBase.ID, EventHistoryLevel.NOTICE,
                        string.Format(CultureInfo.CurrentCulture, "{0} ({1})", eventBase.EventHistory != null ? eventBase.EventHistory.Message : "", ActOrderDescription));

                    //　ディスク装置を変更する処理のActionOrderを生成する。
                    Core.Job job = Core.ActionOrder.ModifyDiskArray(Guid.Empty, eventBaseList, true, diskArrayCurrent, updatePassword);

                    // ModifyDiskArray returns a job directly; here the job is not built from
                    // orders or started with DoJob, as it is in DeleteDiskArray.
                    Logger.DebugLogging(DLevel.DEBUGLOG_3, "JobId : " + job.JobId);
                    // 終端例外をチェックする。
                    if (job.GetActionFrame().Length > 0)
                    {
                        // Only the first action frame is inspected. If it recorded an exception,
                        // that exception is thrown so the caller sees the failure instead of a job
                        // ID.
                        Exception exception = job.GetActionFrame()[0].HappenedException;
                        if (exception != null)
                        {
                            Logger.DebugLogging(DLevel.DEBUGLOG_3, exception.Message);
                            throw exception;
                        }
                    }
                    // This ID ends the first delegate but is not what the method returns on
                    // success.
                    return job.JobId;
                }
            }));

            //ストレージの登録が失敗している場合は、ストレージMGRの情報を収集しない。
            if (string.IsNullOrEmpty(jobId) || diskArrayCurrent == null)
            {
                // No collection is started when the change produced no job ID or no disk array was
                // read.
                return null;
            }

            // 変更完了後に、情報収集を発行する
            return (string)TryInvokeAdministrators(new ModifyCommand(delegate
            {
                //情報収集ジョブのJobIDを返す
                jobId = CollectStorageManagerAfterRegistDiskArray(storageManager);
                // The method's result is the collection job's ID, and it also overwrites the
                // captured jobId.
                return jobId;
            }));
        }


        /// <summary>
        /// ディスクアレイ登録完了後の情報収集を実行する
        /// </summary>
        /// <param name="storageManager">ストレージ管理サーバ</param>
        private string CollectStorageManagerAfterRegistDiskArray(
            Model.Manager storageManager)
        {
            // UpdateDiskArray calls this from inside a TryInvokeAdministrators delegate, after
            // making the same thread-keyed event lookup itself.
            Logger.DebugLogging(DLevel.DEBUGLOG_3, "CollectStorageManagerAfterRegistDiskArray   :");

            // The event lookup runs before the null check, so a thread without an entry fails here
            // before the argument is validated.
            UniversalConnectorEvent eventBase = activeEventList[Thread.CurrentThread.ManagedThreadId];
            Core.EventBase[] eventBaseList = new Core.EventBase[] { eventBase };

            // 引数があるかどうか
            if (storageManager == null)
            {
                // 引数エラー
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray Manager"));
            }

            // The job ID is returned as soon as the order is created; exceptions in this job's
            // action frames are not checked here.
            Core.Job job = Core.ActionOrder.CollectManager(Guid.Empty, eventBaseList, false, storageManager);
            Logger.DebugLogging(DLevel.DEBUGLOG_3, "JobId : " + job.JobId);

            return job.JobId;
        }


        /// <summary>ディスク装置情報を削除する。</summary>
        /// <param name="diskArrayIds">管理用識別子。</param>
        /// <returns>ジョブID。</returns>
        [APIAttribute(Outline = "DeleteDiskArray")]
        public string DeleteDiskArray(Guid[] diskArrayIds)
        {
            return (string)TryInvokeAdministrators(new ModifyCommand(delegate
            {
                // 引数チェック：ディスク装置の情報を
                if (diskArrayIds == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "diskArrayIds"));
                }
                lock (typeof(UniversalConnectorServer))
                {
                    // The event is read under the lock; it is the only element of eventBaseList.
                    UniversalConnectorEvent eventBase = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    Core.EventBase[] eventBaseList = new Core.EventBase[] { eventBase };

                    //選択したディスク装置情報からDaoに渡すパラメータを作る
                    System.Collections.Generic.List<Core.ActionOrder> deleteDiskArrayActionOrderList =
                        new System.Collections.Generic.List<Core.ActionOrder>();
                    // All reads happen in one transaction, which is disposed before the job is
                    // built and run.
                    using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        //読み取りDaoの生成
                        ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();

                        // 対象物理装置数
                        var actionFrameNum = 0;

                        // Every identifier is resolved before any job runs, so one unknown ID
                        // aborts the whole request and no order executes. Duplicate IDs are not
                        // merged and each gets its own order.
                        foreach (var id in diskArrayIds)
                        {
                            String ActOrderDescription = "";

                            Logger.DebugLogging(DLevel.DEBUGLOG_3, "DiskArray Identifier     : " + id);

                            // 引数チェック：ディスク装置の情報
                            Model.DiskArray diskArray = diskArrayDao.Read(id);

                            if (diskArray == null)
                            {
                                // The message names the entity but not which identifier was
                                // missing.
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, " DiskArray "));
                            }

                            // The name becomes the description only when it is non-empty;
                            // otherwise the appended suffix is " ()".
                            if (!string.IsNullOrEmpty(diskArray.Name))
                            {
                                ActOrderDescription = diskArray.Name;
                            }

                            Logger.DebugLogging(DLevel.DEBUGLOG_3,
                                string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteDiskArrayOrder: DiskArray is {0}", ActOrderDescription));

                            // ActionOrderのパラメータを作成する。
                            var actionOrder =
                                Core.ActionOrder.DeleteDiskArrayOrder(Guid.Empty, actionFrameNum, diskArray);
                            // The order's own description gets the name in parentheses, so a disk
                            // array named Array01 adds " (Array01)".
                            actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", ActOrderDescription);

                            deleteDiskArrayActionOrderList.Add(actionOrder);

                            // Each order gets the next frame index, so IDs [A, B, C] produce
                            // frames 0, 1 and 2 in input order.
                            actionFrameNum++;
                        }
                    }

                    // The notice log carries only the event history message and no per-array
                    // names.
                    DataAccess.ManagementLog.InformationLog(eventBase.ID, EventHistoryLevel.NOTICE,
                        string.Format(CultureInfo.CurrentCulture, "{0}", eventBase.EventHistory != null ? eventBase.EventHistory.Message : ""));

                    //ディスク装置を削除する処理のActionOrderからJobを作る
                    Core.Job job = new Core.Job(eventBaseList, deleteDiskArrayActionOrderList.ToArray());
                    // The job is built from the collected orders and started with DoJob(true). An
                    // empty ID array produces a job with no orders and no frames to check.
                    job.DoJob(true);
                    Logger.DebugLogging(DLevel.DEBUGLOG_3, "JobId : " + job.JobId);

                    // 終端例外をチェックする。
                    if (job.GetActionFrame().Length > 0)
                    {
                        // Frames are checked in order and the first recorded exception is thrown,
                        // so failures in later frames are not reported.
                        for (int retry = 0; retry < job.GetActionFrame().Length; retry++)
                        {
                            Exception exception = job.GetActionFrame()[retry].HappenedException;
                            if (exception != null)
                            {
                                throw exception;
                            }
                        }
                    }

                    // The returned ID covers all requested deletions in one job.
                    return job.JobId;
                }
            }));
        }

        /// <summary>ディスク制御装置一覧を取得する。</summary>
        /// <param name="machineIdentifier">物理マシン管理用識別子。</param>
        /// <returns>ディスク制御装置の情報のエンティティ。</returns>
        public Model.DiskControllerCollection EnumerateDiskControllerByMachineId(Guid machineIdentifier)
        {
            // ディスク制御装置一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // 引数チェック：物理マシンの情報を取得する。
                if (machineIdentifier == Guid.Empty)
                {
                    // An empty identifier is rejected before any read.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                Model.Machine machine = DataAccess.Machine.Read(machineIdentifier);

                //返却用の配列
                Model.DiskControllerCollection collection = new Model.DiskControllerCollection();

                // Controllers whose DiskArrayId is Guid.Empty are left out, so a machine whose
                // controllers all have no disk array yields an empty collection rather than null.
                foreach (var diskController in DataAccess.DiskController.Enumerate(machine))
                {
                    // RAIDアレイに属さない場合は情報を非表示にするため、ループ内で結果を返さず、新たな配列を返す
                    if (diskController.DiskArrayId == Guid.Empty)
                    {
                        continue;
                    }
                    collection.Add(diskController);
                }
                // The result passes back through TryInvokeUsers and is cast with as, so the caller
                // gets null if that call returns anything other than a DiskControllerCollection.
                return collection;
            })) as Model.DiskControllerCollection;
        }

        /// <summary>ディスク制御装置一覧を取得する。</summary>
        /// <param name="partsIdentifier">物理パーツ管理用識別子。</param>
        /// <returns>ディスク制御装置の情報のエンティティCollection。</returns>
        public Model.DiskControllerCollection EnumerateDiskControllerByPartsId(Guid partsIdentifier)
        {
            // ディスク制御装置一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // 引数チェック：物理マシンの情報を取得する。
                if (partsIdentifier == Guid.Empty)
                {
                    // Unlike the machine variant, this starts from a parts record, but it also
                    // rejects only Guid.Empty.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "partsIdentifier"));
                }

                Model.Parts p = DataAccess.Parts.Read(partsIdentifier);

                //返却用の配列
                Model.DiskControllerCollection collection = new Model.DiskControllerCollection();

                // The same filter as the machine-based query applies: only controllers tied to a
                // disk array are kept.
                foreach (var diskController in DataAccess.DiskController.Enumerate(p))
                {
                    // RAIDアレイに属さない場合は情報を非表示にするため、ループ内で結果を返さず、新たな配列を返す
                    if (diskController.DiskArrayId == Guid.Empty)
                    {
                        continue;
                    }

                    collection.Add(diskController);
                }
                return collection;
            })) as Model.DiskControllerCollection;
        }

        /// <summary>
        /// サーバ定義に紐付くシステムディスクパーティション一覧を取得する。
        /// </summary>
        /// <param name="serverDefinitionIdentifier">サーバ定義の管理用識別子。</param>
        /// <returns>ディスクパーティションの情報の列挙。</returns>
        public Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(Guid serverDefinitionIdentifier)
        {
            // システムディスクパーティションの一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // 引数チェック：サーバ定義の情報を取得する。
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    // Only an empty identifier is rejected; the definition read below is passed to
                    // the DAO as it is.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                Model.ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);

                //返却用の配列
                Model.DiskPartitionCollection collection = DataAccess.DiskPartition.Enumerate(serverDefinition);

                // The DAO collection is returned unchanged, with no filtering, unlike the
                // controller queries.
                return collection;
            })) as Model.DiskPartitionCollection;
        }

        /// <summary>
        /// ディスクボリュームに紐付くディスクパーティション一覧を取得する。
        /// </summary>
        /// <param name="diskVolumeIdentifier">ディスクボリュームの管理用識別子。</param>
        /// <returns>ディスクパーティションの情報の列挙。</returns>
        public Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(Guid diskVolumeIdentifier)
        {
            // システムディスクパーティションの一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // 引数チェック：ディスクボリュームの情報を取得する。
                if (diskVolumeIdentifier == Guid.Empty)
                {
                    // An empty identifier throws here, while the machine-based partition helper
                    // returns an empty collection for the same input.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "diskVolumeIdentifier"));
                }

                Model.DiskVolume diskVolume = DataAccess.DiskVolume.Read(diskVolumeIdentifier);

                //返却用の配列
                Model.DiskPartitionCollection collection = DataAccess.DiskPartition.Enumerate(diskVolume);

                // The partitions of the volume come back as the DAO returns them.
                return collection;
            })) as Model.DiskPartitionCollection;
        }

        /// <summary>
        /// 物理マシンに関連づくシステムディスクパーティション一覧を取得する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの管理用識別子。</param>
        /// <returns>ディスクパーティションの情報の列挙。</returns>
        public Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(Guid machineIdentifier)
        {
            // ディスクパーティション一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // Machine-based queries go through the helper with rdmToLun false, so RDM devices
                // come back as stored partitions.
                return EnumerateDiskPartitionByMachineIdentifier(machineIdentifier, false);
            })) as Model.DiskPartitionCollection;
        }

        public Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(Guid machineIdentifier, bool rdmToLun)
        {
            // ディスクパーティション一覧を取得する処理を開始する。
            return TryInvokeUsers(new ModifyCommand(delegate
            {
                // This uses the same helper as EnumerateDiskPartitionByMachineId, but the caller
                // decides whether RDM devices are turned into LUN entries.
                return EnumerateDiskPartitionByMachineIdentifier(machineIdentifier, rdmToLun);
            })) as Model.DiskPartitionCollection;
        }

        /// <summary>
        /// 物理マシンに関連づくシステムディスクパーティション一覧を取得する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの管理用識別子。</param>
        /// <param name="rdmToLun">RDMデバイスを自動判別されるRAW DeviceとみなしてLUN情報を返却するかどうか</param>
        /// <returns>ディスクパーティションの情報の列挙。</returns>
        internal Model.DiskPartitionCollection EnumerateDiskPartitionByMachineIdentifier(Guid machineIdentifier, bool rdmToLun)
        {
            // This collection is filled inside the using block so the result stays usable after
            // the transaction closes.
            Model.DiskPartitionCollection collection = new Model.DiskPartitionCollection();
            using (var session = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // Every element is copied while the transaction is open, so nothing is enumerated
                // from the session after it is disposed.
                foreach (var element in EnumerateDiskPartitionByMachineId(session, machineIdentifier, rdmToLun))
                {
                    collection.Add(element);
                }

                return collection;
            }
        }

        /// <summary>
        /// 物理マシンに関連づくシステムディスクパーティション一覧を取得する。
        /// </summary>
        /// <param name="session">読み取り専用トランザクション</param>
        /// <param name="machineIdentifier">物理マシンの管理用識別子。</param>
        /// <param name="rdmToLun">true:RDMデバイスをLUN情報に変換する。</param>
        /// <returns>ディスクパーティションの列挙。</returns>
        internal IEnumerable<Model.DiskPartition> EnumerateDiskPartitionByMachineId(ConfigurationManagement.Transaction session, Guid machineIdentifier, bool rdmToLun)
        {
            // This empty collection is the result both for an empty identifier and for an unknown
            // machine; neither case throws.
            Model.DiskPartitionCollection collection = new Model.DiskPartitionCollection();

            if (machineIdentifier == Guid.Empty)
            {
                return collection;
            }

            // The DAOs come from the caller's session, which must stay open while the returned
            // sequence is used.
            ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            ConfigurationManagement.Dao.DiskPartition diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();

            Model.Machine machine = machineDao.Read(machineIdentifier);
            if (machine == null)
            {
                return collection;
            }

            // Without conversion, the DAO result is returned as it is.
            if (!rdmToLun)
            {
                return diskPartitionDao.Enumerate(machine);
            }

            // 仮想マシン用の特別処理
            ConfigurationManagement.Dao.MachineProfile profileDao = session.GetDao<ConfigurationManagement.Dao.MachineProfile>();
            // Conversion needs the machine's profile. When there is none, the partitions are
            // returned unconverted even though rdmToLun is true.
            Model.MachineProfile profile = profileDao.GetMachineProfile(machine);
            if (profile == null)
            {
                return diskPartitionDao.Enumerate(machine);
            }

            // ToArray runs every conversion now, while the caller's session is still open, instead
            // of leaving it to whoever enumerates the result; each partition is passed with the
            // same session and profile.
            return diskPartitionDao.Enumerate(machine)
                    .Select(d => StorageUtility.ConvertRdmToLun(session, d, profile)).ToArray();
        }
    }
}
