/*
 * Shared static helpers for the storage provider. They read settings from the registry under
 * HKEY_LOCAL_MACHINE, query the configuration database through a Transaction and its DAOs, and
 * talk to disk arrays over an SSH CLI connection. Most database helpers work inside the caller's
 * Transaction and leave committing to the caller. The warning-message builder opens its own
 * read-only session, and DeleteHBAWithDBCommit opens and commits its own. The IOPS helpers run
 * iSMview or iSMiocShow on one connection per call, then copy pool and volume limits into stored
 * StoragePool and DiskVolume rows or into StorageProfile display parameters. Registry helpers fall
 * back to a caller-given default when a key or value is missing or cannot be converted.
 */
namespace ZenvoNor.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Diagnostics;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using Manager = ZenvoNor.Model.Manager;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using DiskVolumeDetail = ZenvoNor.Model.DiskVolumeDetail;
    using Parts = ZenvoNor.Model.Parts;
    using DiskController = ZenvoNor.Model.DiskController;
    using StorageTopology = ZenvoNor.Model.StorageTopology;
    using Tag = ZenvoNor.Model.Tag;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using ZenvoNor.Provider.Storage;
    using Microsoft.Win32;
    using System.Net;

    /// <summary>
    /// Storage共通処理クラス。
    /// </summary>
    internal class StorageUtility
    {
        #region Private constant field
        /// <summary>
        /// Storageレジストリパス
        /// </summary>
        private const string STORAGE_REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\Provider\Storage";
        #endregion

        #region Public constant field
        /// <summary>
        /// ディスクボリュームの共有記録に使用するキー
        /// </summary>
        public static readonly string DISK_VOLUME_SHARED_FLAG = "DiskVolumeSharedFlag";

        /// <summary>
        /// ディスクボリューム共有フラグのデフォルト値
        /// </summary>
        public static readonly string KEY_DEFAULT_DISKVOLUME_SHARED_FLAG = "DefaultDiskVolumeSharedFlag";

        /// <summary>IOPS制御コントローラのIPアドレス情報の収集設定を記録するキー。</summary>
        public static readonly string KEY_COLLECT_CONTROLLER_IPADDRESS = "CollectControllerIPAddress";

        #endregion

        /// <summary>
        /// ストレージ機器情報の更新設定時点で、無警告で解除できない警告が存在している場合、
        /// 警告内容が格納されているメッセージを作成する
        /// </summary>
        /// <param name="type">更新設定時点の対象ストレージ種別を格納する。</param>
        public static string CreateWarningSettingMessage(ManagerType type)
        {
            // Passes no manager and no array, so the message covers every disk array under every
            // manager of the given type.
            return CreateWarningSettingMessage(type, null, null);
        }

        /// <summary>
        /// ストレージ機器情報の更新設定時点で、無警告で解除できない警告が存在している場合、
        /// 警告内容が格納されているメッセージを作成する
        /// </summary>
        /// <param name="targetMgr">更新設定するストレージ機器情報を格納する。</param>
        public static string CreateWarningSettingMessage(Manager targetMgr)
        {
            // The type argument is read only when both manager and array are null, so Unknown
            // here is never used.
            return CreateWarningSettingMessage(ManagerType.Unknown, targetMgr, null);
        }

        /// <summary>
        /// ストレージ機器情報の更新設定時点で、無警告で解除できない警告が存在している場合、
        /// 警告内容が格納されているメッセージを作成する
        /// </summary>
        /// <param name="targetDA">更新設定するストレージ情報を格納する。</param>
        public static string CreateWarningSettingMessage(DiskArray targetDA)
        {
            // The type argument is read only when both manager and array are null, so Unknown
            // here is never used.
            return CreateWarningSettingMessage(ManagerType.Unknown, null, targetDA);
        }

        /// <summary>
        /// ストレージ機器情報の更新設定時点で、無警告で解除できない警告が存在している場合、
        /// 警告内容が格納されているメッセージを作成する
        /// </summary>
        /// <param name="type">更新設定時点の対象ストレージ種別を格納する。</param>
        /// <param name="targetMgr">更新設定するストレージ機器情報を格納する。</param>
        /// <param name="targetDA">更新設定するストレージ情報を格納する。</param>
        private static string CreateWarningSettingMessage(ManagerType type, Manager targetMgr, DiskArray targetDA)
        {
            // Starts empty. The empty string is also the answer when no array is in scope, when no
            // machine is flagged, and when any exception occurs.
            string result = "";
            // Any failure while reading the database is swallowed by the bare catch below, so
            // callers get an empty message instead of an exception.
            try
            {
                // The session is only read from and is disposed without a commit.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                    Dao.ServerDefinition serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
                    Dao.DiskVolumeDetail diskVolumeDetailDao = session.GetDao<Dao.DiskVolumeDetail>();
                    Dao.Parts partsDao = session.GetDao<Dao.Parts>();
                    Dao.DiskController controllerDao = session.GetDao<Dao.DiskController>();
                    Dao.DiskArray daDao = session.GetDao<Dao.DiskArray>();

                    // Names of flagged machines. Each machine is added at most once, because the
                    // volume loop breaks right after adding it.
                    List<string> machineNames = new List<string>();
                    List<Guid> diskArrayIdList = new List<Guid>();

                    // The scope is chosen by precedence: a given array alone, else every array of
                    // the given manager, else every array of every manager of the given type.
                    if (targetDA != null)
                    {
                        diskArrayIdList.Add(targetDA.Identifier);
                    }
                    else if (targetMgr != null)
                    {
                        foreach (DiskArray tDA in daDao.Enumerate(targetMgr))
                        {
                            diskArrayIdList.Add(tDA.Identifier);
                        }
                    }
                    else
                    {
                        Dao.Manager mgrDao = session.GetDao<Dao.Manager>();
                        foreach (Manager mgr in mgrDao.Enumerate(type))
                        {
                            foreach (DiskArray tDA in daDao.Enumerate(mgr))
                            {
                                diskArrayIdList.Add(tDA.Identifier);
                            }
                        }
                    }
                    // With no array in scope no machine can be affected, so the machine scan is
                    // skipped.
                    if (diskArrayIdList.Count == 0)
                    {
                        result = "";
                        return result;
                    }

                    // Only running machines are checked, and the enumeration is copied into a list
                    // before the loop.
                    IList<Machine> machines = new List<Machine>(machineDao.EnumerateRunning());
                    foreach (Machine targetMachine in machines)
                    {
                        // A machine is skipped if either the VirtualMachine or the
                        // HostSharingVirtualDisk bit is present in its Type, whatever other bits
                        // are set.
                        if ((targetMachine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine ||
                            (targetMachine.Type & MachineType.HostSharingVirtualDisk) == MachineType.HostSharingVirtualDisk)
                        {
                            continue;
                        }

                        // Volumes are looked up through the machine's server definition. A machine
                        // with no volumes cannot reference a target array, so it is skipped.
                        ServerDefinition serverDefinition = serverDefinitionDao.Read(targetMachine);
                        List<DiskVolumeDetail> volumeList = new List<DiskVolumeDetail>(diskVolumeDetailDao.EnumerateAll(serverDefinition));
                        if (volumeList.Count == 0)
                        {
                            continue;
                        }

                        // Disk controllers are gathered from every IoAdapter part of the machine.
                        // Each controller records the array it reaches, which the non-raw volume
                        // test below relies on.
                        List<DiskController> controllerList = new List<DiskController>();
                        foreach (Parts part in partsDao.Enumerate(targetMachine, PartsType.IoAdapter))
                        {
                            controllerList.AddRange(controllerDao.Enumerate(part));
                        }

                        // Adapter parts are only counted, to decide the raw device case below.
                        List<Parts> hbaLists = new List<Parts>(partsDao.Enumerate(targetMachine, PartsType.Adapter));

                        foreach (DiskVolumeDetail volume in volumeList)
                        {
                            // Volumes on arrays outside the chosen scope are ignored.
                            if (diskArrayIdList.Contains(volume.DiskArrayId) == false)
                            {
                                continue;
                            }

                            // A raw device volume flags the machine only when the machine has no
                            // Adapter parts. Otherwise the volume passes and the next volume is
                            // examined.
                            if (volume.Type == DiskVolumeType.RawDevice)
                            {
                                if (hbaLists.Count == 0)
                                {
                                    machineNames.Add(targetMachine.Name);
                                    // Breaking here ends this machine's volume scan, so its name
                                    // appears once.
                                    break;
                                }
                                continue;
                            }
                            // A non-raw volume needs some controller of this machine whose
                            // DiskArrayId equals the volume's array. For example, a volume on
                            // array X with controllers only on array Y flags the machine.
                            bool isDetectDA = false;
                            foreach (DiskController controller in controllerList)
                            {
                                if (controller.DiskArrayId.Equals(volume.DiskArrayId))
                                {
                                    isDetectDA = true;
                                    break;
                                }
                            }

                            // No matching controller was found, so the machine is recorded and its
                            // remaining volumes are not examined.
                            if (isDetectDA == false)
                            {
                                machineNames.Add(targetMachine.Name);
                                break;
                            }
                        }
                    }

                    if (machineNames.Count > 0)
                    {
                        // Names are joined with a comma and a space, so flagged machines A and B
                        // give "A, B".
                        result = string.Join(", ", machineNames);
                    }
                    else
                    {
                        result = "";
                    }
                }
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// 未使用のHBAに削除対応を行い、トランザクションをコミットする
        /// </summary>
        /// <param name="logging">ログ出力</param>
        public static void DeleteHBAWithDBCommit(Action<DLevel, string> logging)
        {
            // A failure is swallowed here. When DeleteHBA rethrows, Commit is skipped and the
            // session is disposed without its changes being committed.
            try
            {
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Marks or deletes unused IoAdapter parts inside this session. The changes
                    // become durable only through the Commit that follows.
                    DeleteHBA(session, logging);

                    session.Commit();
                }
            }
            catch
            {
                // 本処理の実行は必須ではないため、例外を無視して処理を行います。
            }
        }

        /// <summary>
        /// 未使用のHBAに削除対応を行う ※呼び出し側でトランザクションをコミットすること
        /// </summary>
        public static void DeleteHBA(Transaction session, Action<DLevel, string> logging)
        {
            try
            {
                // All work happens in the caller's session, and nothing is committed here.
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                Dao.Parts partsDao = session.GetDao<Dao.Parts>();
                Dao.DiskController diskControllerDao = session.GetDao<Dao.DiskController>();

                // HBAのパーツを取得
                IEnumerable<Parts> hbaParts = partsDao.Enumerate(PartsType.IoAdapter);
                // Every IoAdapter part is examined. How it is handled depends on whether it still
                // has disk controllers and on the state of its machine.
                foreach (Parts part in hbaParts)
                {
                    // Parts without an Address are left untouched. The Address is also what the
                    // trace messages print.
                    if (part.Address == null)
                    {
                        continue;
                    }

                    IEnumerable<DiskController> diskControllers = diskControllerDao.Enumerate(part);
                    IList<DiskController> diskControllerList = new List<DiskController>(diskControllers);
                    // A part that still has any disk controller is in use and is kept as it is.
                    if (diskControllerList.Count == 0)
                    {
                        bool exists = false;
                        bool running = false;
                        // Only the first machine linked to the part is examined, because the loop
                        // breaks after one item. exists records that some machine is linked, and
                        // running records that this machine is Running.
                        foreach (Machine machine in machineDao.Enumerate(part))
                        {
                            exists = true;
                            if (machine.RunningStatus == RunningStatus.Running)
                            {
                                running = true;
                            }
                            break;
                        }

                        // There are three outcomes: a running first machine gives a pending-delete
                        // mark, no linked machine gives deletion, and a linked but stopped machine
                        // leaves the part unchanged.
                        if (running)
                        {
                            // ManagedSubStatusに削除保留ステータスをセット
                            if ((part.ManagedSubStatus & ManagedSubStatus.PendingDelete) != ManagedSubStatus.PendingDelete)
                            {
                                // The flag test above makes marking idempotent, so repeated runs
                                // neither update the row nor log again.
                                part.ManagedSubStatus |= ManagedSubStatus.PendingDelete;
                                partsDao.Update(part);
                                logging.Invoke(DLevel.Information, string.Format(Resources.TraceChangeDeletePendingHba, part.Address));
                            }
                        }
                        else if (exists == false)
                        {
                            // HBAを削除
                            partsDao.Delete(part);
                            logging.Invoke(DLevel.Information, string.Format(Resources.TraceDeletedHBA, part.Address));
                        }
                    }
                }
            }
            catch
            {
                // The failure is logged at Information level and rethrown, so the caller decides
                // whether the session is committed.
                logging.Invoke(DLevel.Information, "DeleteHBA failed.");
                throw;
            }
        }

        //　ユーザー定義されたタグ(KeyWord1~KeyWord6)をＬＵＮにもスプレッドする。
        public static void SpreadTagToVmsLun(Transaction session, string baseTag, DiskVolume volume)
        {
            // A null or empty tag string leaves nothing to spread.
            if (string.IsNullOrEmpty(baseTag))
            {
                return;
            }

            //ＤＳを特定する
            Guid dsId = Guid.Empty;
            // The first topology entry of the volume that names a datastore supplies the target,
            // and later entries are ignored.
            Dao.StorageTopology topologyDao = session.GetDao<Dao.StorageTopology>();
            foreach (StorageTopology topology in topologyDao.Enumerate(volume))
            {
                if (topology.DatastoreIdentifier != Guid.Empty)
                {
                    dsId = topology.DatastoreIdentifier;
                    break;
                }
            }
            // A volume with no datastore in its topology gets no tags.
            if (dsId == Guid.Empty)
            {
                return;
            }

            //まだ同じキーワードを保持したＬＵが存在しない場合のみキーワードを引き継がせる。
            {
                Dao.Tag tagDao = session.GetDao<Dao.Tag>();
                // Any existing tag on the datastore id ends the method, because the loop body
                // returns on the first item. Tags are therefore only written when the datastore
                // has none.
                foreach (Tag dstag in tagDao.Enumerate(dsId))
                {
                    //ＤＳにはすでにタグを保持している
                    return;
                }
                {
                    // Tags are built from the keyword string for the datastore id with element
                    // type DiskVolume. They are created in the caller's session, which must commit
                    // them.
                    IEnumerable<Tag> taglist = Tag.CreateFromKeywords(baseTag, dsId, ElementType.DiskVolume);
                    foreach (Tag newtag in taglist)
                    {
                        tagDao.Create(newtag);
                    }
                }
            }
        }

        /// <summary>
        /// レジストリから設定値を取得する。（warnログなし）
        /// </summary>
        /// <param name="name">設定名</param>
        /// <param name="defaultValue">設定値が取得できなかったときのデフォルト値</param>
        /// <returns>設定値</returns>
        public static int GetNumberFromRegistry(string name, int defaultValue)
        {
            // Delegates with logging off, so a missing key or a read error is silent. A value that
            // differs from the default is still traced.
            return StorageUtility.GetNumberFromRegistry(name, defaultValue, false);
        }

        /// <summary>
        /// レジストリから設定値を取得する。
        /// </summary>
        /// <param name="name">設定名</param>
        /// <param name="defaultValue">設定値が取得できなかったときのデフォルト値</param>
        /// <param name="logging">warnログを出すか</param>
        /// <returns>設定値</returns>
        public static int GetNumberFromRegistry(string name, int defaultValue, bool logging)
        {
            // The default stays in place whenever the key, the value or its conversion is
            // unavailable.
            int value = defaultValue;
            RegistryKey regkey = null;
            try
            {
                // The key is opened read-only under HKEY_LOCAL_MACHINE and closed by the using
                // block.
                using (regkey = Registry.LocalMachine.OpenSubKey(STORAGE_REGISTRY_PATH))
                {
                    if (regkey != null)
                    {
                        // Convert.ToInt32 accepts a DWORD or a numeric string, and a missing value
                        // yields the default itself. A non-numeric string throws, leaving value at
                        // the default.
                        value = Convert.ToInt32(regkey.GetValue(name, defaultValue));
                    }
                    else if (logging)
                    {
                        // キー無し
                        StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.Warning, Resources.WarningRegistryOperationNoKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only when asked for. The message shows the value in force,
                // which at that point is still the default.
                if (logging)
                {
                    StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.Warning, String.Format(Resources.WarningRegistryOperationContinuation, name, value, ex.Message));
                }
            }
            // Any non-default value is traced at Information level whatever the logging flag says.
            // For example, default 30 with a stored 60 logs "name=60".
            if (value != defaultValue)
            {
                StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Information, String.Format("{0}={1}", name, value));
            }
            return value;
        }

        /// <summary>
        /// Registryから取得した値を32bit整数に変換し、取得する。
        /// （未設定またはエラーが発生した場合は、defaultValueで指定した値を取得する）
        /// </summary>
        /// <param name="regkey">取得元キー</param>
        /// <param name="key">項目名</param>
        /// <param name="value">デフォルト値</param>
        /// <param name="result">取得した値</param>
        /// <returns>変換に成功したらtrueを取得する</returns>
        internal static bool TryGetValue(RegistryKey regkey, string key, int value, out int result)
        {
            try
            {
                // A missing value returns the passed default and still reports true; only a read
                // or conversion error reports false. For example, a stored string "abc" throws, so
                // result becomes the default and false is returned.
                result = Convert.ToInt32(regkey.GetValue(key, value));
                return true;
            }
            catch
            {
            }
            result = value;
            return false;
        }

        /// <summary>
        /// Registryから取得した値を返す
        /// （未設定またはエラーが発生した場合は、valueで指定した値を取得する）
        /// </summary>
        /// <param name="regkey">取得元キー</param>
        /// <param name="key">項目名</param>
        /// <param name="value">デフォルト値</param>
        /// <param name="result">取得した値</param>
        /// <returns>変換に成功したらtrueを取得する</returns>
        internal static bool TryGetValue(RegistryKey regkey, string key, string value, out string result)
        {
            try
            {
                // The cast throws when the stored value is not a string, such as a DWORD, and a
                // null regkey also throws. Both cases return the default with false, while a
                // missing value returns the default with true.
                result = (string)regkey.GetValue(key, value);
                return true;
            }
            catch
            {
            }
            result = value;
            return false;
        }

        /// <summary>
        /// 呼出し元メソッド名を返却する
        /// </summary>
        /// <returns>呼出し元メソッド名</returns>
        public static string GetMethodName()
        {
            // Frame 0 is this method, so frame 1 is the method that called GetMethodName.
            StackFrame callingFrame = new StackFrame(1);
            return callingFrame.GetMethod().Name;
        }

        #region << IOPS情報 更新 >>
        /// <summary>
        /// IOPS情報収集を行う
        /// </summary>
        /// <param name="session">トランザクション情報</param>
        /// <param name="diskArrayModel">収集対象のディスクアレイ</param>
        /// <param name="logging">Environmentログ出力メソッドのデリゲート</param>
        /// <param name="notifyMessage">通知ログ出力メソッドのデリゲート</param>
        internal static void CollectIOPS(Transaction session, DiskArray diskArrayModel,
            Action<DLevel, string, Exception> logging, Action<EventHistoryLevel, string> notifyMessage)
        {
            // Every failure, whether from SSH, a CLI command or a DAO, is logged as a warning and
            // not rethrown.
            try
            {
                Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                Dao.StoragePool storagePoolDao = session.GetDao<Dao.StoragePool>();
                Dao.DiskVolume diskVolumeDao = session.GetDao<Dao.DiskVolume>();

                // Changed rows are buffered and written only after the connection closes. An
                // exception during collection therefore writes none of them, although objects
                // already edited in memory keep their new values.
                List<StoragePool> upStoragePools = new List<StoragePool>();
                List<DiskVolume> upDiskVolumes = new List<DiskVolume>();

                // One SSH session to the array's address carries every command of this call.
                using (iSMCLISshConnection con = new iSMCLISshConnection(diskArrayModel.IpAddress.ToString()))
                {
                    iSMview view = new iSMview(con);
                    // The view command runs before any pool query, so an array without IOPS
                    // support is detected before anything else is read.
                    view.InvokeCommand();
                    // A non-zero CapabilityOfIops is treated as IOPS being unavailable. The Iops
                    // bit is cleared from UsesCapability, the array row is updated in the caller's
                    // session, and collection stops.
                    if (view.CapabilityOfIops != 0)
                    {
                        logging.Invoke(DLevel.Warning, string.Format("Capability.IOPS was not available. [{0}][{1}]", diskArrayModel.Name, view.CapabilityOfIops), null);
                        notifyMessage.Invoke(EventHistoryLevel.Warning, string.Format(
                            Resources.WarningIOPSNotAvailable, diskArrayModel.Name));
                        diskArrayModel.UsesCapability &= ~StorageCapability.Iops;
                        diskArrayDao.Update(diskArrayModel);
                        return;
                    }
                    // Stored volumes are loaded once and matched against the CLI output by number
                    // below.
                    List<DiskVolume> volumes = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArrayModel));
                    // Each pool stored for the array is queried by name. All seven IOPS settings
                    // are compared and copied when they differ.
                    foreach (StoragePool pool in storagePoolDao.Enumerate(diskArrayModel))
                    {
                        bool update = false;
                        iSMiocShow iocshow = new iSMiocShow(con, pool.Name);
                        iocshow.InvokeCommand();
                        if (pool.LimitEnable != iocshow.IOPSPool.LimitControl)
                        {
                            pool.LimitEnable = iocshow.IOPSPool.LimitControl;
                            update = true;
                        }
                        if (pool.ReservationEnable != iocshow.IOPSPool.ReservationControl)
                        {
                            pool.ReservationEnable = iocshow.IOPSPool.ReservationControl;
                            update = true;
                        }
                        if (pool.TotalLimit != iocshow.IOPSPool.TotalLimit)
                        {
                            pool.TotalLimit = iocshow.IOPSPool.TotalLimit;
                            update = true;
                        }
                        if (pool.TotalReservation != iocshow.IOPSPool.TotalReservation)
                        {
                            pool.TotalReservation = iocshow.IOPSPool.TotalReservation;
                            update = true;
                        }
                        if (pool.LimitDefault != iocshow.IOPSPool.LimitDefault)
                        {
                            pool.LimitDefault = iocshow.IOPSPool.LimitDefault;
                            update = true;
                        }
                        if (pool.ReservationControlThreshold != iocshow.IOPSPool.Threshold)
                        {
                            pool.ReservationControlThreshold = iocshow.IOPSPool.Threshold;
                            update = true;
                        }
                        if (pool.ReservationDefault != iocshow.IOPSPool.ReservationDefault)
                        {
                            pool.ReservationDefault = iocshow.IOPSPool.ReservationDefault;
                            update = true;
                        }
                        // A pool is queued only if at least one setting changed, so unchanged
                        // pools cause no update and no log.
                        if (update)
                        {
                            logging.Invoke(DLevel.Information, string.Format("Update storagepool IOPS setting. [{0}]", pool.Name), null);
                            upStoragePools.Add(pool);
                        }

                        foreach (iSMiocShow.IOPSDiskVolume iopsVol in iocshow.IOPSVolumes)
                        {
                            bool upDiskVol = false;
                            // CLI volumes with no stored volume of the same Number are ignored.
                            DiskVolume targetVolume = volumes.Find(vol => iopsVol.LDNumber == vol.Number);
                            if (targetVolume != null)
                            {
                                if (targetVolume.Limit != iopsVol.Limit)
                                {
                                    targetVolume.Limit = iopsVol.Limit;
                                    upDiskVol = true;
                                }
                                if (targetVolume.Reservation != iopsVol.Reservation)
                                {
                                    targetVolume.Reservation = iopsVol.Reservation;
                                    upDiskVol = true;
                                }
                                if (targetVolume.LimitReport != iopsVol.LimitReport)
                                {
                                    targetVolume.LimitReport = iopsVol.LimitReport;
                                    upDiskVol = true;
                                }
                                // Limit, Reservation and LimitReport are synced, and the volume is
                                // queued when any of them differed.
                                if (upDiskVol)
                                {
                                    logging.Invoke(DLevel.Information, string.Format("Update diskvolume IOPS setting. [{0}:{1}]", targetVolume.Number, targetVolume.Name), null);
                                    upDiskVolumes.Add(targetVolume);
                                }
                            }
                        }
                    }
                }

                // The writes go into the caller's transaction, which must commit them.
                foreach (StoragePool pool in upStoragePools)
                {
                    storagePoolDao.Update(pool);
                }
                foreach (DiskVolume vol in upDiskVolumes)
                {
                    diskVolumeDao.Update(vol);
                }
            }
            catch (Exception ex)
            {
                logging.Invoke(DLevel.Warning, "IOPS Collect error.", ex);
            }
        }

        /// <summary>
        /// IOPS情報のDB更新を行う
        /// </summary>
        /// <param name="session">トランザクション情報</param>
        /// <param name="diskArrayModel">更新対象のディスクアレイ</param>
        /// <param name="poolId">更新対象のストレージプール</param>
        /// <param name="volId">更新対象のディスクボリューム</param>
        /// <param name="logging">ログ出力メソッドのデリゲート</param>
        internal static void UpdateIOPS(Transaction session, DiskArray diskArrayModel, Guid poolId, Guid volId, Action<DLevel, string, Exception> logging)
        {
            try
            {
                // One flag serves the pool and is reset before the volume section.
                bool updated = false;
                Dao.StoragePool poolDao = session.GetDao<Dao.StoragePool>();

                using (iSMCLISshConnection con = new iSMCLISshConnection(diskArrayModel.IpAddress.ToString()))
                {
                    // The pool is read by id, and its name selects which pool the CLI reports on.
                    StoragePool editPool = poolDao.Read(poolId);
                    // iocshow holds both the pool settings and that pool's volume list, which the
                    // volume section reuses.
                    iSMiocShow iocshow = new iSMiocShow(con, editPool.Name);
                    iocshow.InvokeCommand();

                    if (editPool.LimitEnable != iocshow.IOPSPool.LimitControl)
                    {
                        editPool.LimitEnable = iocshow.IOPSPool.LimitControl;
                        updated = true;
                    }
                    if (editPool.ReservationEnable != iocshow.IOPSPool.ReservationControl)
                    {
                        editPool.ReservationEnable = iocshow.IOPSPool.ReservationControl;
                        updated = true;
                    }
                    if (editPool.TotalLimit != iocshow.IOPSPool.TotalLimit)
                    {
                        editPool.TotalLimit = iocshow.IOPSPool.TotalLimit;
                        updated = true;
                    }
                    if (editPool.TotalReservation != iocshow.IOPSPool.TotalReservation)
                    {
                        editPool.TotalReservation = iocshow.IOPSPool.TotalReservation;
                        updated = true;
                    }
                    if (editPool.LimitDefault != iocshow.IOPSPool.LimitDefault)
                    {
                        editPool.LimitDefault = iocshow.IOPSPool.LimitDefault;
                        updated = true;
                    }
                    if (editPool.ReservationControlThreshold != iocshow.IOPSPool.Threshold)
                    {
                        editPool.ReservationControlThreshold = iocshow.IOPSPool.Threshold;
                        updated = true;
                    }
                    if (editPool.ReservationDefault != iocshow.IOPSPool.ReservationDefault)
                    {
                        editPool.ReservationDefault = iocshow.IOPSPool.ReservationDefault;
                        updated = true;
                    }

                    // Unlike CollectIOPS, the pool row is written at once here, and only when a
                    // setting changed.
                    if (updated)
                    {
                        logging.Invoke(DLevel.Information, string.Format("Update storagepool IOPS setting. [{0}]", editPool.Name), null);
                        poolDao.Update(editPool);
                    }

                    // An empty volume id means only the pool is synced.
                    if (volId != Guid.Empty)
                    {
                        updated = false;
                        Dao.DiskVolume vDao = session.GetDao<Dao.DiskVolume>();
                        DiskVolume targetVol = vDao.Read(volId);
                        // The volume is found in this pool's CLI output by matching its LDNumber
                        // to the stored Number.
                        iSMiocShow.IOPSDiskVolume iopsVol = iocshow.IOPSVolumes.Find(vol => vol.LDNumber == targetVol.Number);

                        if (targetVol.Limit != iopsVol.Limit)
                        {
                            targetVol.Limit = iopsVol.Limit;
                            updated = true;
                        }
                        if (targetVol.Reservation != iopsVol.Reservation)
                        {
                            targetVol.Reservation = iopsVol.Reservation;
                            updated = true;
                        }
                        if (targetVol.LimitReport != iopsVol.LimitReport)
                        {
                            targetVol.LimitReport = iopsVol.LimitReport;
                            updated = true;
                        }
                        if (updated)
                        {
                            logging.Invoke(DLevel.Information, string.Format("Update diskvolume IOPS setting. [{0}:{1}]", targetVol.Number, targetVol.Name), null);
                            vDao.Update(targetVol);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning and swallowed. Updates already issued stay in
                // the session.
                logging.Invoke(DLevel.Warning, "Storagepool IOPS update error.", ex);
            }
        }
        #endregion

        #region << IOPS情報 取得 >>
        /// <summary>
        /// Storagepool列挙IOPS情報 取得設定
        /// </summary>
        /// <param name="session">トランザクション情報</param>
        /// <param name="diskArrayModel">取得対象のディスクアレイ</param>
        /// <param name="storagePoolInfo">取得対象のストレージプール情報</param>
        /// <param name="logging">ログ出力メソッドのデリゲート</param>
        internal static void SetIOPSPoolData(Transaction session, DiskArray diskArrayModel, ref Dictionary<StorageProfile, List<DiskVolume>> storagePoolInfo, Action<DLevel, string, Exception> logging)
        {
            // Per-pool CLI results, keyed by pool name.
            Dictionary<string, iSMiocShow.IOPSStoragePool> iopsPools = new Dictionary<string, iSMiocShow.IOPSStoragePool>();
            using (iSMCLISshConnection con = new iSMCLISshConnection(diskArrayModel.IpAddress.ToString()))
            {
                // Only iSMCLIException is caught. It discards every result gathered so far, so
                // every pool shows N/A instead of a mix of values.
                try
                {
                    foreach (StorageProfile pool in storagePoolInfo.Keys)
                    {
                        iSMiocShow iocshow = new iSMiocShow(con, pool.Name);
                        iocshow.InvokeCommand();
                        iopsPools.Add(pool.Name, iocshow.IOPSPool);
                    }
                }
                catch (iSMCLIException ex)
                {
                    iopsPools.Clear();
                    logging.Invoke(DLevel.Warning, string.Format("IOPS read error.[{0}]", ex.Message), ex);
                }
            }

            // IOPSGuide comes from the stored pools, not from the CLI, so it is set even when the
            // CLI read failed.
            Dao.StoragePool storagePoolDao = session.GetDao<Dao.StoragePool>();
            List<StoragePool> commonPools = new List<StoragePool>(storagePoolDao.Enumerate(diskArrayModel));

            //ストレージリソースにIOPS設定値を格納
            foreach (StorageProfile storagePoolMode in storagePoolInfo.Keys)
            {
                // Pools are matched by name, ignoring case under the current culture. No match
                // gives an IOPSGuide of "0".
                StoragePool cPool = commonPools.Find(pool => pool.Name.Equals(storagePoolMode.Name, StringComparison.CurrentCultureIgnoreCase));
                if (cPool != null)
                {
                    storagePoolMode.ExtendedParameters["IOPSGuide"] = cPool.IOPSGuide.ToString();
                }
                else
                {
                    storagePoolMode.ExtendedParameters["IOPSGuide"] = "0";
                }

                // Indexer assignment overwrites existing keys, so the method can run again on the
                // same profiles.
                if (iopsPools.ContainsKey(storagePoolMode.Name))
                {
                    storagePoolMode.ExtendedParameters["LimitEnable"] =
                        iopsPools[storagePoolMode.Name].LimitControlString;
                    storagePoolMode.ExtendedParameters["ReservationEnable"] =
                        iopsPools[storagePoolMode.Name].ReservationControlString;
                    storagePoolMode.ExtendedParameters["TotalLimit"] =
                        iopsPools[storagePoolMode.Name].TotalLimit.ToString();
                    storagePoolMode.ExtendedParameters["TotalReservation"] =
                        iopsPools[storagePoolMode.Name].TotalReservation.ToString();
                    storagePoolMode.ExtendedParameters["ReservationControlThreshold"] =
                        iopsPools[storagePoolMode.Name].Threshold.ToString();
                    storagePoolMode.ExtendedParameters["ReservationControlStatus"] =
                        iopsPools[storagePoolMode.Name].ControlStatus;
                    storagePoolMode.ExtendedParameters["LimitDefault"] =
                        iopsPools[storagePoolMode.Name].LimitDefaultString;
                    storagePoolMode.ExtendedParameters["ReservationDefault"] =
                        iopsPools[storagePoolMode.Name].ReservationDefaultString;
                }
                else
                {
                    // Each of the eight IOPS keys is still written, so consumers find the same
                    // keys in both branches.
                    storagePoolMode.ExtendedParameters["LimitEnable"] = "N/A";
                    storagePoolMode.ExtendedParameters["ReservationEnable"] = "N/A";
                    storagePoolMode.ExtendedParameters["TotalLimit"] = "N/A";
                    storagePoolMode.ExtendedParameters["TotalReservation"] = "N/A";
                    storagePoolMode.ExtendedParameters["ReservationControlThreshold"] = "N/A";
                    storagePoolMode.ExtendedParameters["ReservationControlStatus"] = "N/A";
                    storagePoolMode.ExtendedParameters["LimitDefault"] = "N/A";
                    storagePoolMode.ExtendedParameters["ReservationDefault"] = "N/A";
                }
            }
        }

        /// <summary>
        /// DiskVolume列挙IOPS情報 取得設定
        /// </summary>
        /// <param name="session">トランザクション情報</param>
        /// <param name="diskArrayModel">取得対象のディスクアレイ</param>
        /// <param name="diskvolumeInfo">取得対象のディスクボリューム情報</param>
        /// <param name="logging">ログ出力メソッドのデリゲート</param>
        internal static void SetIOPSVolumeData(Transaction session, DiskArray diskArrayModel, ref List<StorageProfile> diskvolumeInfo, Action<DLevel, string, Exception> logging)
        {
            // CLI volumes from every pool of the array, keyed by LD number.
            Dictionary<int, iSMiocShow.IOPSDiskVolume> iopsVolumes = new Dictionary<int, iSMiocShow.IOPSDiskVolume>();
            using (iSMCLISshConnection con = new iSMCLISshConnection(diskArrayModel.IpAddress.ToString()))
            {
                try
                {
                    Dao.StoragePool poolDao = session.GetDao<Dao.StoragePool>();
                    // Pools come from the database, not from the passed profiles, so a volume in
                    // any stored pool of the array can be matched.
                    foreach (StoragePool pool in poolDao.Enumerate(diskArrayModel))
                    {
                        iSMiocShow iocshow = new iSMiocShow(con, pool.Name);
                        iocshow.InvokeCommand();
                        foreach (iSMiocShow.IOPSDiskVolume iopsVol in iocshow.IOPSVolumes)
                        {
                            iopsVolumes.Add(iopsVol.LDNumber, iopsVol);
                        }
                    }
                }
                catch (iSMCLIException ex)
                {
                    // A CLI error clears every gathered entry, so each profile falls to the N/A
                    // branch.
                    iopsVolumes.Clear();
                    logging.Invoke(DLevel.Warning, string.Format("IOPS read error.[{0}]", ex.Message), ex);
                }
            }

            //ストレージリソースにIOPS設定値を格納
            foreach (StorageProfile dv in diskvolumeInfo)
            {
                // Profiles are matched by Number. A match copies Limit and Reservation and adds
                // LimitReport. Without a match only LimitReport is added as N/A, and Limit and
                // Reservation keep their values.
                if (iopsVolumes.ContainsKey(dv.Number))
                {
                    dv.Limit = iopsVolumes[dv.Number].Limit;
                    dv.Reservation = iopsVolumes[dv.Number].Reservation;
                    dv.ExtendedParameters.Add("LimitReport", iopsVolumes[dv.Number].LimitReportString);
                }
                else
                {
                    dv.ExtendedParameters.Add("LimitReport", "N/A");
                }
            }
        }
        #endregion

        /// <summary>
        /// ストレージ種別はEnum.TryParseでStringからManufacturerIdに変換して、変換失敗な値はUnknown(0)で返す
        /// </summary>
        /// <param name="src">Enum.TryParseが対応する元StringStringで</param>
        internal static ManufacturerId GetManufacturer(string src)
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric strings. A null or
            // unmatched string gives Unknown.
            ManufacturerId sType = ManufacturerId.Unknown;
            if (Enum.TryParse(src, out sType) == false)
            {
                return ManufacturerId.Unknown;
            }
            return sType;
        }

        /// <summary>
        /// CollectContIp情報を使用してコントローラ情報を収集可否判定する
        /// レジストリのコントローラIP設定キーから判定する
        /// </summary>
        /// <param name="storageRegPath">STORAGEレジストリのパス</param>
        /// <param name="logging">エラーログ出力に使用するメソッド</param>
        /// <returns>ssh経由でコントローラ情報を取得する場合true</returns>
        internal static bool isCollectContIpWithSsh(string storageRegPath, Action<DLevel, string, Exception> logging)
        {
            // A starting value of 1 means collect by SSH when no registry value is found.
            int ret = 1;   // default

            //動作メソッド
            Action<string, DLevel> tryGet = delegate (string regpath, DLevel lvl)
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regpath))
                {
                    if (regkey != null)
                        TryGetValue(regkey, KEY_COLLECT_CONTROLLER_IPADDRESS, ret, out ret);
                    else
                        logging(lvl, String.Format(
                            Resources.WarningRegistryOperationNoKey
                                + " ({0})", regpath), null);
                }
            };

            try
            {
                // The shared storage key is read first and the caller's key second, so a value
                // under the caller's key wins. For example, 0 shared and 1 specific gives 1, while
                // 0 shared and no specific value gives 0.
                tryGet(StorageUtility.STORAGE_REGISTRY_PATH, DLevel.Information);
                tryGet(storageRegPath, DLevel.Debug);
            }
            catch (Exception ex)
            {
                // After an exception, ret keeps the last value that was read successfully.
                logging(DLevel.Warning,
                    String.Format(Resources.WarningRegistryOperationContinuation,
                    KEY_COLLECT_CONTROLLER_IPADDRESS, ret, ex.Message), ex);
            }

            // Only a setting other than the default is traced.
            if (ret != 1)
                logging(DLevel.Debug, String.Format("{0}={1}", KEY_COLLECT_CONTROLLER_IPADDRESS, ret), null);

            // Any non-zero value converts to true, and 0 converts to false.
            return Convert.ToBoolean(ret);
        }

        internal static bool CollectContIpWithSsh(IPAddress connIp, out IPAddress fip, out string contip, Action<DLevel, string, Exception> logging)
        {
            // The outputs start null and stay null when the view command fails or reports nothing.
            fip = null;
            contip = null;
            try
            {
                using (var con = new iSMCLISshConnection(connIp.ToString()))
                {
                    var view = new iSMview(con);
                    view.InvokeCommand();

                    // The floating address is copied only when the view reports one.
                    if (view.FloatingIpAddres != null)
                        fip = view.FloatingIpAddres;
                    // Each controller address is followed by a comma, so two addresses a and b
                    // give "a,b,".
                    if (view.ControllerIpAddresses.Count != 0)
                        foreach (var cip in view.ControllerIpAddresses)
                            contip += cip.ToString() + ",";
                    // True means the command ran, even if no address was found.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged only at Debug level and reported as false.
                logging(DLevel.Debug, string.Format("ssh operation failed. ({0})", ex.Message), ex);
            }
            return false;
        }

        /// <summary>
        /// 取得したレジストリの値からディスクアレイコントローラIP情報を変換する
        /// </summary>
        /// <param name="storageRegPath">STORAGEレジストリのパス</param>
        /// <param name="contRegIp">コントローラIPアドレス文字列</param>
        /// <returns>IPAddressの変換に失敗した場合false</returns>
        internal static bool CollectContIpFromRegistry(string storageRegPath, out string contRegIp)
        {
            // Stays null unless at least one slot holds a parsable address, and the return value
            // tests exactly that.
            contRegIp = null;
            try
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(storageRegPath))
                {
                    if (regkey == null)
                        return false;

                    // ディスクアレイ全監視用のドライバでは、下記のように最大16件の値を詰めて登録している
                    // CONT0 - 127.0.0.1
                    // CONT1 - 127.0.0.1
                    // CONT2 - 127.0.0.1
                    // CONT3 - 127.0.0.1
                    // CONT4 - 127.0.0.1
                    // CONT5 - 127.0.0.1
                    // CONT6 - 127.0.0.1
                    // CONT7 - 127.0.0.1
                    // CONT8 - 127.0.0.1
                    // CONT9 - 127.0.0.1
                    // CONT10 - 127.0.0.1
                    // CONT11 - 127.0.0.1
                    // CONT12 - 127.0.0.1
                    // CONT13 - 127.0.0.1
                    // CONT14 - 127.0.0.1
                    // CONT15 - 
                    for (int idx=0; idx< 16; idx++)
                    {
                        string contName = null;
                        // Value names CONT0 to CONT15 are read. Missing or non-string values come
                        // back as null and are skipped.
                        TryGetValue(regkey, "CONT" + idx.ToString(), null, out contName);
                        if (!string.IsNullOrEmpty(contName))
                        {
                            // ディスクアレイではIPv4を使用しているためIPv4のみ処理する（機器起動時に居ワーニングが出ている）
                            IPAddress ip = null;
                            // Each string that IPAddress.TryParse accepts is appended in its
                            // normalized form with a trailing comma. Strings it rejects are
                            // dropped.
                            if (IPAddress.TryParse(contName, out ip))
                            {
                                contRegIp += ip.ToString() + ",";
                            }
                        }
                    }
                }
            }
            catch
            {
                // 基本的に登録されていることが予想されるため、例外の場合は無視する
            }
            // True only if some address was collected. A missing key, no valid slot, or an
            // exception before the first address all give false.
            if (contRegIp != null)
                return true;
            return false;
        }
    }
}
