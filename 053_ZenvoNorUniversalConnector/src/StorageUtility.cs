/*
 * Static storage helpers that read configuration through DAOs taken from a Transaction and shape
 * the results for their callers. The central path, EnumerateHostDiskInformation, merges the disks
 * of a host, a model and a group into one HostDiskInformation per disk volume. For a host in use,
 * it then compares those entries with the LUN relations found on the host machine's controllers,
 * sets an ErrorCode on each, and adds volumes the machine reaches that no entry names.
 * SetThisVersionParentType renames the Resource level of such entries after a group's type. The
 * topology methods stamp every row with the array's node status, and GetStorageTopologyHierarchy
 * then folds the same rows into a tree whose root takes that status. The remaining methods list
 * datastore settings, pools and tagged volumes, browse datastore files through a provider
 * operation, build log text, and check that storage profiles are reachable; each call reads what
 * it needs through the session and keeps nothing between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ストレージユーティリティクラス
    /// </summary>
    internal partial class StorageUtility
    {
        /// <summary>
        /// The level of this version's groups' own disk settings as the shell and the console name it: a general
        /// group's Group, a model's Model, where EnumerateHostDiskInformation gives another version's Resource.
        /// </summary>
        internal static void SetThisVersionParentType(HostDiskInformation info, ServerGroup group)
        {
            // Only entries still marked Resource are renamed; Host, Model and None entries pass
            // through untouched. Calling this a second time on the same entry therefore changes
            // nothing more.
            if (info.ParentType == ProfileSource.Resource)
            {
                // A General group yields Group, and a group whose type IsModel accepts yields
                // Model; for any other group type the value stays Resource. For example, an entry
                // from the group loop of EnumerateHostDiskInformation under a General group
                // becomes Group.
                info.ParentType = group.Type == ServerGroupType.General ? ProfileSource.Group : ZenvoNor.Utility.IsModel(group.Type) ? ProfileSource.Model : info.ParentType;
            }
        }

        /// <summary>
        /// デフォルトの優先度
        /// </summary>
        private const int defaultPriority = 1;

        /// <summary>
        /// デフォルトの候補化フラグ
        /// </summary>
        private const bool defaultCandidateFlag = true;

        /// <summary>
        /// ホストで引き上げる前の状態を管理しているユーザプロパティ名
        /// </summary>
        public static readonly string IsDiskVolumeOfHostErasable = "IsDiskVolumeOfHostErasable";

        /// <summary>
        /// グループで指定されたデータストア設定のコレクションを返します
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="targetId">取得の対象を指すグループのID</param>
        /// <returns>データストア設定のコレクション</returns>
        public static IEnumerable<DatastoreSetting> EnumerateDatastoreSettingByGroupId(Transaction session, Guid targetId)
        {
            // Keyed by setting name. The result is the dictionary's value collection, so its order
            // is whatever Dictionary gives, not necessarily the DAO order.
            Dictionary<string, DatastoreSetting> datastoreInfoList = new Dictionary<string, DatastoreSetting>();
            Dao.DatastoreSetting dsDao = session.GetDao<Dao.DatastoreSetting>();
            Dao.ServerGroup svDao = session.GetDao<Dao.ServerGroup>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();
            Dao.DiskPartition diskDao = session.GetDao<Dao.DiskPartition>();

            List<DiskPartition> datastoreList = new List<DiskPartition>();

            // A null read is reported as ArgumentException with the group-not-found message, so a
            // missing group never yields an empty list.
            Model.ServerGroup group = svDao.Read(targetId);
            if (group == null)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
            // A model group is accepted only if every group enumerated under it is a resource
            // group. Any other group type is rejected outright.
            // This version's general group and its models (VM, VMServer, Physical) stand where another version had its
            // model group and resource groups.
            if (group.Type == ServerGroupType.Model || group.Type == ServerGroupType.General)
            {
                // Every child the DAO enumerates under a Model or General group must be a Resource
                // group or a model type. The first child of any other type aborts the call before
                // any setting is read.
                foreach (Model.ServerGroup g in svDao.Enumerate(group))
                {
                    if (g.Type != ServerGroupType.Resource && !ZenvoNor.Utility.IsModel(g.Type))
                        throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotExecuteGroup));
                }
            }
            else if (group.Type != ServerGroupType.Resource && !ZenvoNor.Utility.IsModel(group.Type))
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotExecuteGroup));

            // Settings come from dsDao.Enumerate on the requested group; the children checked
            // above are only validated, not read here.
            foreach (Model.DatastoreSetting d in dsDao.Enumerate(group))
            {
                // Dictionary.Add throws on a repeated Name, so two settings with the same name end
                // the whole call with ArgumentException instead of one replacing the other.
                datastoreInfoList.Add(d.Name, d);
            }
            // Values is a view over a dictionary that nothing else holds, so the caller gets a
            // fixed set once the method returns.
            return datastoreInfoList.Values;
        }

        /// <summary>
        /// 仮想サーバ定義に紐づくデータストア設定のコレクションを返します
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="targetId">仮想サーバ定義のID</param>
        /// <returns>データストア設定のコレクション</returns>
        public static IEnumerable<Model.DatastoreSetting> EnumerateDatastoreSettingByHostId(Transaction session, Guid targetId)
        {
            // Same name-keyed shape as the group variant: a repeated setting name under the
            // definition makes Add throw ArgumentException.
            Dictionary<string, Model.DatastoreSetting> datastoreInfoList = new Dictionary<string, Model.DatastoreSetting>();
            Dao.DatastoreSetting dsDao = session.GetDao<Dao.DatastoreSetting>();
            Dao.ServerDefinition svDao = session.GetDao<Dao.ServerDefinition>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();
            Dao.DiskPartition diskDao = session.GetDao<Dao.DiskPartition>();

            List<Model.DiskPartition> datastoreList = new List<Model.DiskPartition>();

            //「仮想サーバ定義」のオブジェクトモデルを取得
            Model.ServerDefinition host = svDao.Read(targetId);

            // Unlike the group variant, no type check follows: any existing server definition is
            // accepted, and a missing one throws ArgumentException.
            if (host == null)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));

            // Settings are read for the server definition itself, and each goes into the
            // dictionary under its Name.
            foreach (Model.DatastoreSetting d in dsDao.Enumerate(host))
            {
                datastoreInfoList.Add(d.Name, d);
            }
            return datastoreInfoList.Values;
        }

        /// <summary>
        /// Datastore情報をDatastoreDetailに変換します。
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="datastoreSetting">変換するデータストア設定</param>
        /// <returns>変換後のDatastore情報</returns>
        public static DatastoreDetail ConvertDatastoreDetail(Transaction session, Model.DatastoreSetting datastoreSetting)
        {
            // A null setting yields a blank DatastoreDetail without touching the session, so
            // callers can convert an optional setting without checking it first.
            if (datastoreSetting == null)
                return new DatastoreDetail();

            DatastoreDetail detail = new DatastoreDetail();

            // These defaults survive when the setting has no DiskPartition: the detail then
            // carries VMCount 0 and an empty Tag.
            string TagStr = "";
            int vmcount = 0;

            Dao.Machine mDao = session.GetDao<Dao.Machine>();
            Dao.Tag tagDao = session.GetDao<Dao.Tag>();

            // Without a partition neither DAO is queried, and the detail's Datastore ends up null.
            if (datastoreSetting.DiskPartition != null)
            {
                // アプライアンス内でパーティション接続されているVM台数を取得
                foreach (Model.Machine m in mDao.Enumerate(datastoreSetting.DiskPartition, DiskType.DiskTypeVMDisk))
                {
                    // Only machines whose RunningStatus is On are counted. For example, three
                    // VM-disk machines on the partition with one powered off give VMCount 2.
                    if (m.RunningStatus == RunningStatus.On)
                    {
                        vmcount += 1;
                    }
                }

                // Tagを取得
                TagStr = Model.Tag.ToKeywords(tagDao.Enumerate(datastoreSetting.DiskPartition.Identifier));
            }

            // Datastore is the partition itself, possibly null, while DatastoreSetting keeps the
            // original setting object.
            detail.Datastore = datastoreSetting.DiskPartition;
            detail.VMCount = vmcount;
            detail.Tag = TagStr;
            detail.DatastoreSetting = datastoreSetting;
            return detail;
        }


        /// <summary>
        /// 物理サーバで選択されたデータストアの持つHostDiskInformationを列挙します。
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="hostId">物理サーバの識別子</param>
        /// <returns>HostDiskInformation</returns>
        /// <exception cref="ArgumentException">仮想サーバ定義が見つからない</exception>
        public static IEnumerable<HostDiskInformation> EnumerateHostDiskInformation(Transaction session, Guid hostId)
        {
            // An empty Guid is rejected with the same not-found message as an unknown id, so
            // callers see one error for both cases.
            if (hostId == Guid.Empty)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));

            var svDao = session.GetDao<Dao.ServerDefinition>();
            var host = svDao.Read(hostId);

            if (host == null)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));

            // Model and group are null here, so only the host's own partitions are merged; when
            // the host is in use, the LUN reconciliation of the four-argument overload still runs.
            return EnumerateHostDiskInformation(session, host, null, null);
        }

        /// <summary>
        /// 物理サーバ、仮想サーバ定義、またはその両方で選択されたデータストアの持つHostDiskInformationを列挙します。
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="host">物理サーバ、仮想サーバ定義、またはその両方の仮想サーバ定義オブジェクト</param>
        /// <param name="model">遷移元の仮想サーバのモデル</param>
        /// <param name="group">グループ</param>
        /// <returns>HostDiskInformation</returns>
        /// <exception cref="ArgumentException">host,model、groupの両方が不正値</exception>
        /// <exception cref="ArgumentException">物理サーバが見つからない</exception>
        public static IEnumerable<HostDiskInformation> EnumerateHostDiskInformation(Transaction session, ServerDefinition host, ServerGroup model, ServerGroup group)
        {
            // Keyed by DiskVolume.Identifier. Any two entries that resolve to the same disk
            // volume, within or across the host, model and group lists, make Add throw
            // ArgumentException, so each volume appears at most once.
            var hostDiskInformations = new Dictionary<Guid, HostDiskInformation>();

            // hostがnull,modelがnull,groupがnullの
            if (host == null && model == null && group == null)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    string.Format(Resource.ArgumentExceptionMessageInputDataAreShort,"host or model or group")));

            Dao.DiskVolumeRelation dvrDao = session.GetDao<Dao.DiskVolumeRelation>();
            Dao.LogicalDiskRelation ldrDao = session.GetDao<Dao.LogicalDiskRelation>();
            Dao.DiskArray arrayDao = session.GetDao<Dao.DiskArray>();
            Dao.DiskVolume diskVolumeDao = session.GetDao<Dao.DiskVolume>();
            Dao.DiskPartition diskpartitionDao = session.GetDao<Dao.DiskPartition>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.DiskController controllerDao = session.GetDao<Dao.DiskController>();
            Dao.IpAddressDefinition ipaddressDao = session.GetDao<Dao.IpAddressDefinition>();

            List<IpAddressDefinition> ips = null;  // IPの列挙は重いため、先に取得しホスト内DatastoreのHba approximationを検索するときに利用
            // The IP list exists only when there is a host. MakeHostDiskInformation reads ips only
            // inside its host != null branch, so the null list is never searched.
            if (host != null)
                ips = new List<IpAddressDefinition>(ipaddressDao.Enumerate(host));

            // hostに紐づくlistを取得
            if (host != null)
            { 
                // A host partition counts only when a LogicalDiskRelation links it to the host;
                // partitions without one are skipped silently.
                var diskpartitionList = diskpartitionDao.Enumerate(host);

                foreach (var disk in diskpartitionList)
                {   // disk情報の取得
                    var ldr = ldrDao.Read(host.Identifier, disk.Identifier);

                    if (ldr != null)
                    {   // Volume情報、Pool情報の取得
                        // Host entries pass false, so an HBA number without a matching IP leaves
                        // HostAddress null instead of falling back to NIC text.
                        var h = MakeHostDiskInformation(arrayDao, diskVolumeDao, ldr, disk, ips, host, false);
                        // Host entries get no DiskIndex here; only model and group entries are
                        // numbered below.
                        h.ParentType = ProfileSource.Host;

                        hostDiskInformations.Add(h.DiskVolume.Identifier, h);
                    }
                }
            }

            // modelに紐づくhostDiskInformationを格納
            if (model != null)
            {
                var diskpartitionList = diskpartitionDao.Enumerate(model);


                foreach (var disk in diskpartitionList)
                {
                    // disk情報の取得
                    var ldr = ldrDao.Read(model.Identifier, disk.Identifier);

                    if (ldr != null)
                    {
                        // Volume情報、Pool情報の取得
                        var h = MakeHostDiskInformation(arrayDao, diskVolumeDao, ldr, disk, ips, host, true);
                        // Model entries pass true, so an unmatched HBA number falls back to NIC
                        // text; the host is still passed so that its IPs can match first.
                        h.ParentType = ProfileSource.Model;
                        // Numbering continues after the entries already present: with two host
                        // entries, the first model entry gets DiskIndex 3 and the next one 4.
                        h.DiskIndex = hostDiskInformations.Count + 1;

                        hostDiskInformations.Add(h.DiskVolume.Identifier, h);
                    }
                }
            }

            // groupに紐づくlistを取得
            if (group != null)
            {
                var diskpartitionList = diskpartitionDao.Enumerate(group);

                foreach (var disk in diskpartitionList)
                {
                    // disk情報の取得
                    var ldr = ldrDao.Read(group.Identifier, disk.Identifier);

                    if (ldr != null)
                    {
                        // Volume情報、Pool情報の取得
                        var h = MakeHostDiskInformation(arrayDao, diskVolumeDao, ldr, disk, ips, host, true);
                        // Group entries are marked Resource here; SetThisVersionParentType can
                        // rename them after the group's type.
                        h.ParentType = ProfileSource.Resource;
                        // The same running count goes on: two host entries and one model entry
                        // give the first group entry DiskIndex 4.
                        h.DiskIndex = hostDiskInformations.Count + 1;

                        hostDiskInformations.Add(h.DiskVolume.Identifier, h);
                    }
                }
            }

            // hostDiskInformationにない物理LUNまたは仮想LUNを抽出

            // hostに紐づく情報でないとき
            if (host == null || !host.UsedFlag)
                return hostDiskInformations.Values;

            // hostのマシンを取得
            var machine = machineDao.Read(host);

            // hostが見つからないとき
            if (machine == null)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageHostNotFound));

            // Holds the identifiers of controllers already scanned, so a controller returned by
            // both enumerations below is processed only once.
            List<Guid> exists = new List<Guid>();

            Dictionary<Guid, DiskVolumeRelation> lunMapList = new Dictionary<Guid, DiskVolumeRelation>();  // 物理lunと同じ物を使っていた場合、Hostに接続予定で無いDatastoreに接続された状態を表すためのDictionary
            Dictionary<Guid, DiskVolumeRelation> vVolLunMapList = new Dictionary<Guid, DiskVolumeRelation>();  // vVollunと同じ物を使っていた場合、Hostに接続予定で無いDatastoreに接続された状態を表すためのDictionary

            // Holds the first partition found for each array-backed machine volume, which is used
            // to build the relation for volumes added at the end.
            Dictionary<Guid, DiskPartition> diskPartitionList = new Dictionary<Guid, DiskPartition>();

            // Holds the DiskVolume objects of those same machine volumes, keyed by their
            // identifier, for the entries added at the end.
            Dictionary<Guid, DiskVolume> diskVolumeList = new Dictionary<Guid, DiskVolume>();

            Dictionary<Guid, DiskController> vVolLunMapController = new Dictionary<Guid, DiskController>();  // vVollunと同じ物を使っていた場合、Hostに接続予定で無いDatastoreに接続された状態を表すためのDictionary
            

            List<DiskController> controllers = new List<DiskController>();

            // Controllers of the machine and of its Port parts are combined into one list; the
            // exists list guards against a controller that appears in both.
            controllers.AddRange(controllerDao.Enumerate(machine));
            controllers.AddRange(controllerDao.Enumerate(machine, PartsType.Port));

            foreach (var controller in controllers)
            {
                if (!exists.Contains(controller.Identifier))
                {
                    // 物理Lun情報を取得
                    foreach (var h in hostDiskInformations)
                    {
                        // For every merged volume, the relation to this controller is looked up.
                        // The first controller giving a non-null relation wins, because later
                        // controllers only fill a slot that is missing or still null. For example,
                        // controller A gives null and controller B gives LUN 3, so the slot ends
                        // with LUN 3.
                        var dvr = dvrDao.Read(h.Key, controller.Identifier);

                        if (!lunMapList.ContainsKey(h.Key) || lunMapList[h.Key] == null)
                        {
                            lunMapList[h.Key] = dvr;
                        }
                    }

                    // vvollun情報を取得
                    var diskVolumes = diskVolumeDao.Enumerate(machine);

                    foreach (var diskVolume in diskVolumes)
                    {
                        // Volumes with no disk array are skipped, so they are neither matched to a
                        // controller nor added at the end.
                        if (diskVolume.DiskArrayId == Guid.Empty)
                            continue;

                        var dvr = dvrDao.Read(diskVolume.Identifier, controller.Identifier);

                        // Same first-non-null rule as above. A null relation is still stored, so
                        // every array-backed machine volume gets a key in vVolLunMapList even when
                        // no controller reaches it.
                        if (!vVolLunMapList.ContainsKey(diskVolume.Identifier) || vVolLunMapList[diskVolume.Identifier] == null)
                        {
                            vVolLunMapList[diskVolume.Identifier] = dvr;
                            // The controller is recorded only with a real relation; physical LUN
                            // entries later take ConnectHost from this map alone.
                            if (dvr != null)
                                vVolLunMapController[diskVolume.Identifier] = controller;

                            // Only the first partition of each volume is kept; the break ends the
                            // scan as soon as one is stored.
                            foreach (var diskPartition in diskpartitionDao.Enumerate(diskVolume))
                            {
                                if (!diskPartitionList.ContainsKey(diskVolume.Identifier))
                                {
                                    diskPartitionList.Add(diskVolume.Identifier, diskPartition);
                                    break;
                                }
                            }

                            if (!diskVolumeList.ContainsKey(diskVolume.Identifier))
                                diskVolumeList[diskVolume.Identifier] = diskVolume;
                        }
                    }

                    // The controller is marked done only after both scans, so a duplicate later in
                    // controllers skips both of them.
                    exists.Add(controller.Identifier);
                }
            }

            // hostに紐づく情報の中で物理LUNまたは仮想LUN、かつ物理サーバ的な設定を収集
            foreach (var hdiKeyItem in hostDiskInformations)
            {
                // 物理Lunのとき
                if (hdiKeyItem.Value.DiskVolume.Type == DiskVolumeType.PhysicLun)
                {
                    // ConnectHostの設定
                    var controller = vVolLunMapController.ContainsKey(hdiKeyItem.Key) ? vVolLunMapController[hdiKeyItem.Key] : null;
                    // A physical LUN is matched only through the controller map, which holds only
                    // array-backed machine volumes with a non-null relation. Any other volume
                    // therefore lands on ErrorCode 4 with an empty ConnectHost.
                    if (controller == null)
                    {
                        hostDiskInformations[hdiKeyItem.Key].ErrorCode = 4; // 物理LUNの場合、HostAddressとConnectHostの内容に差がある、または仮想LUNの場合はNotFound
                    }
                    else
                    {
                        // A null HostAddress, such as that of a host entry whose HBA number found
                        // no IP, is compared as an empty string, so it matches only a controller
                        // with an empty name.
                        string ipaddress = string.IsNullOrEmpty(hostDiskInformations[hdiKeyItem.Key].HostAddress) ? "" : hostDiskInformations[hdiKeyItem.Key].HostAddress;

                        // 物理Lunで、ConnectHostとhostのHostAddressの内容が合っているとき
                        if (controller.Name.Equals(ipaddress, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The comparison above ignores case under the current culture, so
                            // HostAddress "Node01" matches controller name "NODE01".
                            hostDiskInformations[hdiKeyItem.Key].ErrorCode = 1;
                        }
                        else
                        {
                            // 物理LUNで、ConnectHostとhostのHostAddressの内容が合っていないとき
                            hostDiskInformations[hdiKeyItem.Key].ErrorCode = 3;
                        }
                    }
                    // Physical LUNs carry no LUN number in this check, so ConnectLun is fixed at
                    // -1.
                    hostDiskInformations[hdiKeyItem.Key].ConnectLun = -1;

                    // ConnectHost shows the controller name that was compared, or an empty string
                    // when no controller was recorded.
                    hostDiskInformations[hdiKeyItem.Key].ConnectHost = controller == null ? "" : controller.Name;
                }
                else
                {
                    
                    // ConnectLunの設定
                    var diskVolumeRelation = lunMapList.ContainsKey(hdiKeyItem.Key) ? lunMapList[hdiKeyItem.Key] : null;
                    // Other volume types use the relation in lunMapList, which was filled for
                    // every merged entry from the first controller that had a relation.
                    if (diskVolumeRelation == null)
                    {
                        hostDiskInformations[hdiKeyItem.Key].ErrorCode = 4;     // 物理LUNの場合、LunとConnectLunの内容に差がある、または仮想LUNの場合はNotFound
                    }
                    else
                    {
                        // 物理LUNで、LunとConnectLunの内容に差がある
                        if (hostDiskInformations[hdiKeyItem.Key].Lun != -1 && diskVolumeRelation.Lun != hostDiskInformations[hdiKeyItem.Key].Lun)
                        {
                            // A mismatch needs a known entry LUN: Lun 5 against a relation LUN of
                            // 7 gives 3.
                            hostDiskInformations[hdiKeyItem.Key].ErrorCode = 3;
                        }
                        else
                        {
                            // 物理LUNで、LunとConnectLunの内容が同じとき
                            if (hostDiskInformations[hdiKeyItem.Key].Lun == -1 || diskVolumeRelation.Lun == hostDiskInformations[hdiKeyItem.Key].Lun)
                            {
                                // An entry Lun of -1 accepts any relation LUN: Lun -1 against 7
                                // gives 1, and so does 5 against 5.
                                hostDiskInformations[hdiKeyItem.Key].ErrorCode = 1;
                            }
                            else
                            {
                                hostDiskInformations[hdiKeyItem.Key].ErrorCode = 2;
                            }
                        }
                    }
                    // ConnectLun reports the relation's LUN, or -1 when no relation was found.
                    hostDiskInformations[hdiKeyItem.Key].ConnectLun = diskVolumeRelation == null ? -1 : diskVolumeRelation.Lun;
                }
            }

            // Adds machine volumes that no host, model or group partition named; each gets
            // ErrorCode 2 and ParentType None.
            foreach (var key in vVolLunMapList.Keys)
            {
                if (!hostDiskInformations.ContainsKey(key))
                {
                    var diskVolumeRelation = vVolLunMapList.ContainsKey(key) ? vVolLunMapList[key] : null; 
                    var DiskPartition = diskPartitionList.ContainsKey(key) ? diskPartitionList[key] : null;

                    // A machine volume with no partition at all stops the whole call with
                    // ArgumentException rather than being skipped.
                    if (DiskPartition == null)
                        throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskPartition"));

                    // The relation is built in memory from the host and the volume's first
                    // partition; it is not read through the DAO.
                    LogicalDiskRelation hostDiskRelation = new LogicalDiskRelation(host.Identifier, DiskPartition.Identifier);
                    if (hostDiskRelation == null)
                        continue;

                    HostDiskInformation hdi = new HostDiskInformation(hostDiskRelation);
                    
                    hdi.DiskVolume = diskVolumeList.ContainsKey(key) ? diskVolumeList[key] : null;  
                    if (hdi.DiskVolume == null)
                        throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskVolume"));

                    // The array is reread through the DAO, and a missing array throws just as a
                    // missing volume does.
                    hdi.DiskArray = arrayDao.Read(hdi.DiskVolume.DiskArrayId);

                    if (hdi.DiskArray == null)
                        throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));

                    // Added entries carry no LUN of their own (Lun -1). ConnectLun shows the
                    // relation's LUN, or -1 for a volume that no controller reached.
                    hdi.ErrorCode = 2;
                    hdi.Lun = -1;
                    hdi.ConnectLun = diskVolumeRelation == null ? -1 : diskVolumeRelation.Lun;

                    // A physical LUN is added only when a controller with a relation was recorded;
                    // that controller's name then fills both HostAddress and ConnectHost.
                    if (hdi.DiskVolume.Type == DiskVolumeType.PhysicLun)
                    {
                        if (!vVolLunMapController.ContainsKey(key))
                            continue;

                        hdi.HostAddress = vVolLunMapController[key].Name;
                        hdi.ConnectHost = vVolLunMapController[key].Name;
                    }

                    hdi.ParentType = ProfileSource.None;

                    // The key came from the machine scan and was checked against the dictionary
                    // above, and it equals the volume's Identifier, so this Add cannot collide
                    // with a merged entry.
                    hostDiskInformations.Add(hdi.DiskVolume.Identifier, hdi);
                }
            }
            return hostDiskInformations.Values;
        }

        /// <summary>
        /// 与えられた情報からHostDiskInformationを生成する
        /// </summary>
        /// <param name="diskArrayDao">DiskArrayのDAO</param>
        /// <param name="diskVolumeDao">DiskVolumeのDAO</param>
        /// <param name="relation">論理ディスクの関連情報</param>
        /// <param name="diskpartition">ディスクパーティション情報</param>
        /// <param name="ips">ホストのIPアドレス定義一覧</param>
        /// <param name="host">仮想サーバ定義</param>
        /// <param name="returnNicnoFlag">IPアドレスが見つからないときにNIC番号を返すかどうか</param>
        /// <returns>HostDiskInformation</returns>
        /// <exception cref="ArgumentException">想定外Diskpartition情報が不正</exception>
        private static HostDiskInformation MakeHostDiskInformation(Dao.DiskArray diskArrayDao, Dao.DiskVolume diskVolumeDao, LogicalDiskRelation relation, DiskPartition diskpartition, List<IpAddressDefinition> ips, ServerDefinition host, bool returnNicnoFlag)
        {
            // The relation seeds the entry; the HbaNumber read below is whatever the entry holds
            // after construction.
            HostDiskInformation hdi = new HostDiskInformation(relation);
            hdi.DiskVolume = diskVolumeDao.Read(diskpartition.DiskVolumeId);
            // A partition that points at a missing volume or array throws ArgumentException;
            // EnumerateHostDiskInformation does not catch it, so the whole enumeration aborts.
            if (hdi.DiskVolume == null)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskVolume"));

            hdi.DiskArray = diskArrayDao.Read(hdi.DiskVolume.DiskArrayId);
            if (hdi.DiskArray == null)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));

            // 対象が物理Lunの場合
            if (hdi.DiskVolume.Type == DiskVolumeType.PhysicLun)
            {
                // Only physical LUNs get a HostAddress here; entries of any other volume type keep
                // the value they were built with.
                if (host != null)
                {
                    if (!string.IsNullOrEmpty(hdi.HbaNumber))
                    {
                        // The HBA number is read as two '/'-separated parts, NIC number then
                        // index; a value without '/' makes nicInfo[1] throw
                        // IndexOutOfRangeException.
                        String[] nicInfo = hdi.HbaNumber.Split('/');
                        
                        // An IP matches only when both parts match as text: "2/1" matches an IP
                        // with NicNumber 2 and NicIndex 1.
                        IpAddressDefinition ip = ips.Find((ip_) =>
                        {
                            return ip_.NicNumber.ToString() == nicInfo[0] && ip_.NicIndex.ToString() == nicInfo[1];
                        });

                        hdi.HostAddress = ip == null ? null : ip.IpAddress.ToString();

                        if (hdi.HostAddress == null)
                        {
                            // NIC text is used as a fallback only when the caller asks for it;
                            // host entries pass false and keep a null HostAddress.
                            if(returnNicnoFlag)
                            {
                                // Index "1" is shortened to the NIC number alone, so "2/1" gives
                                // "2", while "2/3" keeps the full "2/3".
                                if (nicInfo[1].Equals("1"))
                                {
                                    hdi.HostAddress = nicInfo[0];
                                }
                                else
                                {
                                    hdi.HostAddress = hdi.HbaNumber;
                                }
                            }
                        }

                        // HbaNumber is cleared once it has been used, whether an IP matched or
                        // not.
                        hdi.HbaNumber = "";
                    }
                    else
                    {
                        // With no HBA number, the host's name stands in for the address.
                        hdi.HostAddress = host.HostName;
                    }
                }
                else if (!string.IsNullOrEmpty(hdi.HbaNumber))
                {
                    // Without a host there are no IPs to search, so the NIC text fallback applies
                    // unconditionally; for example, "4/1" gives "4".
                    String[] nicInfo = hdi.HbaNumber.Split('/');

                    if (nicInfo[1].Equals("1"))
                    {
                        hdi.HostAddress = nicInfo[0];
                    }
                    else
                    {
                        hdi.HostAddress = hdi.HbaNumber;
                    }

                    hdi.HbaNumber = "";
                }
                else
                {
                    // A physical LUN with neither a host nor an HBA number gets an empty address
                    // rather than null.
                    hdi.HostAddress = "";
                }
            }

            return hdi;
        }

        /// <summary>
        /// 指定されたHostDiskInformation配列内にグループに設定されているデータストアと
        /// 使用できないボリュームが使用されている要素が存在する場合、そのHostDiskInformationを返却します。
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="serverGroup">モデルサーバグループ</param>
        /// <param name="targetType">HostDiskInformation配列で対象となるプロファイルソース(None不可)</param>
        /// <param name="settings">チェックするHostDiskInformation配列</param>
        /// <returns>グループで指定されたデータストアと使用できないボリュームが使用されている要素</returns>
        public static HostDiskInformation FindDuplicateHostDiskInformation(Transaction session, ServerGroup serverGroup, ProfileSource targetType, HostDiskInformation[] settings)
        {
            // Only model groups (this version's general group) are accepted; null or any other type throws.
            if (serverGroup == null || (serverGroup.Type != ServerGroupType.Model && serverGroup.Type != ServerGroupType.General))
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
            }
            // Only Resource, Model and Host are accepted, and each of them leaves out exactly one
            // of the three levels read below.
            if (targetType != ProfileSource.Resource && targetType != ProfileSource.Model && targetType != ProfileSource.Host)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture, 
                    Resource.ArgumentExceptionMessageSpecifyNotPermitValue, "targetType"));
            }
            // A null array is rejected, while an empty array passes and simply yields null.
            if (settings == null)
            {
                throw new ArgumentException(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture, 
                    Resource.ArgumentExceptionMessageInputDataAreShort, "settings"));
            }

            List<DiskVolumeDetail> diskVolumeList = new List<DiskVolumeDetail>();
            Dao.DiskVolumeDetail diskVolumeDao = session.GetDao<Dao.DiskVolumeDetail>();
            
            // Volumes are gathered from every source except targetType. For example, targetType
            // Host collects the Resource and Model volumes. (The DAO names the levels of a general group by
            // its own sources: its models Model, the group itself General, its hosts Standalone.)
            if (targetType != ProfileSource.Resource)
            {
                // 下位グループのボリュームを取得
                diskVolumeList.AddRange(diskVolumeDao.Enumerate(serverGroup, ProfileSource.Model));
            }
            // For example, targetType Resource skips the Model level and reads the General and
            // Standalone levels, while targetType Model reads the Model and Standalone levels.
            if (targetType != ProfileSource.Model)
            {
                diskVolumeList.AddRange(diskVolumeDao.Enumerate(serverGroup, ProfileSource.General));
            }
            if (targetType != ProfileSource.Host)
            {
                diskVolumeList.AddRange(diskVolumeDao.Enumerate(serverGroup, ProfileSource.Standalone));
            }

            // Settings are scanned in array order, and the first one whose volume is found wins.
            // Each setting needs a non-null DiskVolume, or the predicate throws
            // NullReferenceException.
            foreach (HostDiskInformation setting in settings)
            {
                Predicate<DiskVolumeDetail> predicate = (diskVol) =>
                {
                    return setting.DiskVolume.Identifier.Equals(diskVol.Identifier);
                };
                // This is a linear search for each setting, so the cost grows with the number of
                // settings times the number of gathered volumes.
                DiskVolume findDiskVolume = diskVolumeList.Find(predicate);

                if (findDiskVolume != null)
                {
                    // The caller's array element is changed in place: its DiskVolume is replaced
                    // by the DiskVolumeDetail found, and that same object is returned.
                    setting.DiskVolume = findDiskVolume;
                    return setting;
                }
            }

            return null;
        }

        /// <summary>
        /// DiskArrayからManagerTypeを取得します
        /// </summary>
        /// <param name="diskArray">DiskArray</param>
        /// <returns>DiskArrayからのManagerType</returns>
        public static ManagerType GetStorageTypeByDiskArry(DiskArray diskArray)
        {
            // A null array or an empty Type maps to None, the same result as an unrecognised type.
            if (diskArray == null || string.IsNullOrEmpty(diskArray.Type))
            {
                return ManagerType.None;
            }

            // Matching goes through ToUpper, so "Clariion" and "clarix" both give Clarix, and
            // "Seldator" gives StorageServer.
            if (diskArray.Type.ToUpper().Equals("CLARIX") || diskArray.Type.ToUpper().Equals("CLARIION"))
            {
                return ManagerType.Clarix;
            }
            else if (diskArray.Type.ToUpper().Equals("SYMMETRIX"))
            {
                return ManagerType.Symmetrix;
            }
            else if (diskArray.Type.ToUpper().Equals("ISTORAGE") || diskArray.Type.ToUpper().Equals("SELDATOR"))
            {
                return ManagerType.StorageServer;
            }
            else if (diskArray.Type.ToUpper().Equals("NETAPPSTORAGE"))
            {
                return ManagerType.NetAppStorage;
            }
            else if (diskArray.Type.ToUpper().Equals("SMI-S"))
            {
                // The only spelling recognised here is "SMI-S", with the hyphen.
                return ManagerType.StorageController;
            }
            else
            {
                return ManagerType.None;
            }
        }

        /// <summary>
        /// ディスクボリュームのサイズを取得します．
        /// </summary>
        /// <param name="volumeSize">ディスクボリュームのサイズ[MB]</param>
        /// <returns>ディスクボリュームのサイズ[GB]</returns>
        internal static double ConvertVolumeSize(int volumeSize)
        {
            // Converts MB to GB with two decimals, rounding midpoints away from zero: 1536 gives
            // 1.5, 1000 gives 0.98 (from 0.9765625), and 128 gives 0.13 rather than 0.12.
            return Math.Round(Convert.ToDouble(volumeSize) / 1024, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// StorageTopologyにアプライアンスのノードステータスを設定する
        /// </summary>
        /// <param name="topoList">StorageTopology配列</param>
        /// <param name="array">DiskArray</param>
        private static void setStorageTopologyNodeStatus(IEnumerable<StorageTopology> topoList, DiskArray array)
        {
            // The status is derived once from the array and copied onto every row;
            // GetStorageTopologyHierarchy later reads the first row's copy for its root.
            NodeStatus arrayStatus = TALTANORNode.ConvertToNodeStatus(array);

            foreach (StorageTopology topo in topoList)
            {
                topo.ArrayNodeStatus = arrayStatus;
            }
        }

        /// <summary>
        /// 指定したDiskArrayに紐付いたStorageTopology情報を列挙します。
        /// </summary>
        /// <param name="session">トランザクション・オブジェクト</param>
        /// <param name="array">DiskArray</param>
        /// <returns>StorageTopology</returns>
        public static IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskArray(Transaction session, DiskArray array)
        {
            // Copying into a List fixes the rows, so the status assigned below stays on the same
            // objects the caller receives.
            IEnumerable<StorageTopology> topologyList = new List<StorageTopology>(
                session.GetDao<Dao.StorageTopology>().Enumerate(array));

            setStorageTopologyNodeStatus(topologyList, array);

            return topologyList;
        }

        /// <summary>
        /// 指定したStoragePoolに紐付くStorageTopology情報を列挙します。
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="array">DiskArray</param>
        /// <param name="storagePoolId">poolId</param>
        /// <returns>StorageTopology</returns>
        public static IEnumerable<StorageTopology> EnumerateStorageTopologyByStoragePool(Transaction session, DiskArray array, string storagePoolId)
        {
            // Same as the array variant, with the rows narrowed to one pool of the array.
            IEnumerable<StorageTopology> topologyList = new List<StorageTopology>(
                session.GetDao<Dao.StorageTopology>().Enumerate(array, storagePoolId));

            setStorageTopologyNodeStatus(topologyList, array);

            return topologyList;
        }

        /// <summary>
        /// 指定したDiskVolumeに紐付くStorageTopology情報を列挙します。
        /// </summary>
        /// <param name="session">トランザクション・オブジェクト</param>
        /// <param name="volume">DiskVolume</param>
        /// <returns>StorageTopology</returns>
        public static IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskVolume(Transaction session, DiskVolume volume)
        {
            IEnumerable<StorageTopology> topologyList = new List<StorageTopology>(
                session.GetDao<Dao.StorageTopology>().Enumerate(volume));

            // Only the volume is passed in, so the array used for the status is read through the
            // volume's DiskArrayId.
            DiskArray array = session.GetDao<Dao.DiskArray>().Read(volume.DiskArrayId);

            setStorageTopologyNodeStatus(topologyList, array);

            return topologyList;
        }

        /// <summary>
        /// 与えられた情報からStorageTopologyHierarchyオブジェクトを生成する
        /// </summary>
        /// <param name="topologyList">StorageTopology配列</param>
        /// <param name="array">DiskArray</param>
        /// <returns>アプライアンス配下のコンポーネント情報をツリー表示するための階層構造データ</returns>
        public static StorageTopologyHierarchy GetStorageTopologyHierarchy(IEnumerable<StorageTopology> topologyList, DiskArray array)
        {
            // Rows are folded into a tree by comparing each row with the previous one, so rows
            // must arrive grouped: a pool, volume, machine or VM that reappears after a different
            // one gets a second node.
            StorageTopologyHierarchy hierarchy = new StorageTopologyHierarchy();

            // new Guid() equals Guid.Empty, so the first row always builds the root.
            Guid beforeArrayId = new Guid();

            StorageTopologyHierarchy beforeArrayHierarchy = null;

            Guid beforePoolId = Guid.Empty;
            StorageTopologyHierarchy beforePoolHierarchyParent = null;

            Guid beforeVolId = Guid.Empty;
            StorageTopologyHierarchy beforeVolHierarchyParent = null;

            Guid beforeMachineId = Guid.Empty;
            StorageTopologyHierarchy beforeMachHierarchyParent = null;

            Guid beforeVmId = Guid.Empty;
            StorageTopologyHierarchy beforeVmHierarchyParent = null;

            var nodeStatus = NodeStatus.None;
            // The array's managed status maps to Stopped or Supplied, and anything else to None;
            // the result is ORed into the root and into every pool node.
            switch (array.ManagedStatus)
            {
                case ManagedStatus.StoppedManaged:
                    nodeStatus = NodeStatus.Stopped;
                    break;
                case ManagedStatus.SuppliedManaged:
                    nodeStatus = NodeStatus.Supplied;
                    break;
            }

            // For example, rows (P,V,H,A) and (P,V,H,B) give Array→P→V→H with VMs A and B under H.
            // The second row adds only B, because its pool, volume and machine equal the previous
            // ones.
            foreach (StorageTopology topo in topologyList)
            {
                // DMから渡されたデータをListに解析しながら格納する

                // ArrayID
                if (beforeArrayId == Guid.Empty)
                { 
                    // ルートノードの生成
                    hierarchy.NodeType = StorageTopologyNodeType.Array;
                    // The root holds the first row as its data and ORs that row's ArrayNodeStatus,
                    // set by the EnumerateStorageTopology methods, with the managed status.
                    hierarchy.NodeData = topo;
                    hierarchy.NestedNodeList = new List<StorageTopologyHierarchy>();
                    hierarchy.NodeStatus = topo.ArrayNodeStatus | nodeStatus;

                    beforeArrayId = topo.ArrayIdentifier;

                    beforeArrayHierarchy = hierarchy;
                }
                else if (beforeArrayId != topo.ArrayIdentifier)
                {
                    // A row of another array ends the walk, and every later row is ignored, even
                    // rows of the first array.
                    break;
                }

                // A new pool node starts whenever a row's pool id is set and differs from the last
                // one; rows without a pool keep the current chain.
                if (topo.PoolIdentifier != Guid.Empty && beforePoolId != topo.PoolIdentifier)
                {
                    NodeStatus poolStatus = NodeStatus.Enabled | nodeStatus;

                    // プール情報を作成
                    if (String.IsNullOrEmpty(topo.PoolName))
                    {
                        // An unnamed pool is shown by its PoolId, and this writes into the row
                        // object itself.
                        topo.PoolName = topo.PoolId;
                    }
                    setHierarchy(topo
                            , topo.PoolIdentifier
                            , StorageTopologyNodeType.Pool
                            , poolStatus
                            , beforeArrayHierarchy
                            , out beforePoolId
                            , out beforePoolHierarchyParent);

                    // Resetting the lower ids makes the same volume, machine or VM under a new
                    // pool get fresh nodes instead of being treated as already placed.
                    beforeVolId = Guid.Empty;

                    beforeMachineId = Guid.Empty;

                    beforeVmId = Guid.Empty;
                }

                if (topo.VolumeIdentifier != Guid.Empty && beforeVolId != topo.VolumeIdentifier)
                {
                    // Volumeの生成
                    NodeStatus volumeStatus = NodeStatus.None;

                    switch (topo.VolumeManagedStatus)
                    {
                        case ManagedStatus.StoppedManaged:
                            volumeStatus = NodeStatus.Stopped;
                            break;
                        case ManagedStatus.SuppliedManaged:
                            volumeStatus = NodeStatus.Supplied;
                            break;
                    }

                    NodeStatus nodeStat = NodeStatus.Enabled | volumeStatus;
                    // Volumes hang under the latest pool, or under the root when no pool has been
                    // seen. That pool reference is never cleared, so later rows without a pool
                    // also land under it.
                    StorageTopologyHierarchy parent = beforePoolHierarchyParent != null ? beforePoolHierarchyParent : beforeArrayHierarchy;

                    setHierarchy(topo,
                            topo.VolumeIdentifier,
                            StorageTopologyNodeType.DiskVolume,
                            nodeStat,
                            parent,
                            out beforeVolId,
                            out beforeVolHierarchyParent);


                    beforeMachineId = Guid.Empty;

                    beforeVmId = Guid.Empty;
                }

                // MachineID
                if (topo.MachineIdentifier != Guid.Empty && beforeMachineId != topo.MachineIdentifier)
                {
                    // Machineの生成
                    StorageTopologyNodeType machNodeType = StorageTopologyNodeType.None;
                    // Machines with the VMHost flag become VMHost nodes; any other machine type
                    // becomes TopMachine.
                    if ((topo.MachineType & MachineType.VMHost) != MachineType.VMHost)
                    {
                        machNodeType = StorageTopologyNodeType.TopMachine;
                    }
                    else
                    {
                        machNodeType = StorageTopologyNodeType.VMHost;
                    }

                    NodeStatus machStatus = NodeStatus.None;
                    switch (topo.MachineManagedStatus)
                    {
                        case ManagedStatus.StoppedManaged:
                            machStatus = NodeStatus.Stopped;
                            break;
                        case ManagedStatus.SuppliedManaged:
                            machStatus = NodeStatus.Supplied;
                            break;
                    }

                    NodeStatus nodeStat = NodeStatus.Enabled | machStatus;

                    // A machine hangs under the latest volume node, so a machine row that comes
                    // before any volume row passes a null parent, and setHierarchy throws
                    // NullReferenceException.
                    setHierarchy(topo,
                           topo.MachineIdentifier,
                           machNodeType,
                           nodeStat,
                           beforeVolHierarchyParent,
                           out beforeMachineId,
                           out beforeMachHierarchyParent);

                    // Clearing the VM id makes a VM listed again under a new machine get its own
                    // node.
                    beforeVmId = Guid.Empty;
                }

                // VM MachineID
                if (topo.VmIdentifier != Guid.Empty && beforeVmId != topo.VmIdentifier)
                {
                    NodeStatus vmStatus = NodeStatus.None;

                    switch (topo.VmManagedStatus)
                    {
                        case ManagedStatus.StoppedManaged:
                            vmStatus = NodeStatus.Stopped;
                            break;
                        case ManagedStatus.SuppliedManaged:
                            vmStatus = NodeStatus.Supplied;
                            break;
                    }

                    // VM nodes are Enabled plus the VM's own managed status, and they attach to
                    // the latest machine node.
                    NodeStatus nodeStatu = NodeStatus.Enabled | vmStatus;

                    // 仮想マシンの生成
                    setHierarchy(topo,
                            topo.VmIdentifier,
                            StorageTopologyNodeType.VirtualMachine,
                            nodeStatu,
                            beforeMachHierarchyParent,
                            out beforeVmId,
                            out beforeVmHierarchyParent);
                }
            }

            return hierarchy;
        }

        /// <summary>
        /// 与えられた情報からStorageTopologyHierarchyオブジェクトを生成する
        /// </summary>
        /// <param name="topology">ストレージ構成情報</param>
        /// <param name="targetId">追加対象の識別子</param>
        /// <param name="nodeType">追加対象のストレージ構成ノード種別</param>
        /// <param name="nodeStatus">追加対象のノードステータス</param>
        /// <param name="parentNode">親構成ノードのオブジェクト</param>
        /// <param name="savId">保存する識別子の出力先</param>
        /// <param name="savNode">ストレージ構成情報</param>
        private static void setHierarchy(StorageTopology topology, Guid targetId, StorageTopologyNodeType nodeType, NodeStatus nodeStatus, StorageTopologyHierarchy parentNode, out Guid savId, out StorageTopologyHierarchy savNode)
        {
            StorageTopologyHierarchy hierarchy = new StorageTopologyHierarchy();

            hierarchy.NodeType = nodeType;
            hierarchy.NodeStatus = nodeStatus;
            hierarchy.NodeData = topology;
            hierarchy.NestedNodeList = new List<StorageTopologyHierarchy>();

            // The node joins its parent's list immediately, so the tree is complete as soon as the
            // rows are read; parentNode must not be null.
            parentNode.NestedNodeList.Add(hierarchy);

            // The out values become the previous id and node that the caller compares the next row
            // against.
            savId = targetId;
            savNode = hierarchy;
        }

        /// <summary>
        /// アプライアンスに紐付く、全てのストレージプールと管理対象のアプライアンス情報を付与して返却します．
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="diskArrayId">DiskArrayID</param>
        /// <returns>ストレージプール情報の配列</returns>
        public static IEnumerable<StoragePool> EnumerateStoragePoolWithTag(Transaction session, Guid? diskArrayId)
        {
            List<StoragePool> storagePoolList = null;
            
            Dao.StoragePool dao = session.GetDao<Dao.StoragePool>();

            // A null or empty id lists pools with SuppliedManaged status instead of the pools of
            // one array.
            if (diskArrayId != null && diskArrayId != Guid.Empty)
            {
                // A DiskArray holding only its Identifier is passed as the filter; no read
                // confirms that the array exists.
                var array = new DiskArray();
                array.Identifier = (Guid)diskArrayId;
                storagePoolList = new List<StoragePool>(dao.AppendTagToModelList(dao.Enumerate(array)));
            }
            else
            {
                storagePoolList = new List<StoragePool>(dao.AppendTagToModelList(dao.Enumerate(ManagedStatus.SuppliedManaged)));
            }

            //コンソールに表示するので、NULLはあり得ない。
            foreach (StoragePool pool in storagePoolList)
            {
                // Blank names fall back to PoolId, which changes the returned objects themselves.
                if (string.IsNullOrEmpty(pool.Name))
                {
                    pool.Name = pool.PoolId;
                }
            }
            return storagePoolList;
        }

        /// <summary>
        /// アプライアンスに紐付くディスクボリューム情報と
        /// ディスクボリュームに割り当てるタグを付与して返却します．
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="diskArrayId">対象のアプライアンスID</param>
        /// <param name="managedStatus">要求状態</param>
        /// <returns>ディスクボリューム詳細情報の配列</returns>
        public static IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailWithTag(Transaction session, Guid? diskArrayId, ManagedStatus managedStatus)
        {
            Dao.DiskVolumeDetail dao = session.GetDao<Dao.DiskVolumeDetail>();
            // Without an id there is no listing across all arrays: a null or empty id yields an
            // empty list.
            if (diskArrayId != null && diskArrayId != Guid.Empty)
            {
                // アプライアンス情報を取得
                Dao.DiskArray arrayDao = session.GetDao<Dao.DiskArray>();
                DiskArray array = arrayDao.Read((Guid)diskArrayId);
                // An unknown array also yields an empty list rather than an error.
                if (array == null)
                {
                    return new List<DiskVolumeDetail>();
                }
                // Tags are appended first; SetHostUsedFlag then receives the tagged list together
                // with the requested managedStatus.
                return SetHostUsedFlag<DiskVolumeDetail, DiskVolumeDetailCollection>(session, dao.AppendTagToModelList(dao.Enumerate(array)), managedStatus);
            }
            return new List<DiskVolumeDetail>();
        }

        /// <summary>
        /// ストレージプールに紐付くディスクボリューム情報と
        /// ディスクボリュームに割り当てるタグを付与して返却します．
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="storagePoolId">対象のストレージプールIDオブジェクト</param>
        /// <param name="managedStatus">要求状態</param>
        /// <returns>ディスクボリューム詳細情報の配列</returns>
        public static IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailWithTagByStoragePoolId(Transaction session, Guid storagePoolId, ManagedStatus managedStatus)
        {
            // PoolID情報を取得
            var StoragePoolDao = session.GetDao<Dao.StoragePool>();
            var pool = StoragePoolDao.Read(storagePoolId);

            // An unknown pool id yields an empty list rather than an exception.
            if (pool == null)
            {
                return new List<DiskVolumeDetail>();
            }

            var volumeDao = session.GetDao<Dao.DiskVolumeDetail>();
            // Volumes of the pool are tagged first, then passed to SetHostUsedFlag with the
            // requested managedStatus, as in the array variant.
            return SetHostUsedFlag<DiskVolumeDetail, DiskVolumeDetailCollection>(session, volumeDao.AppendTagToModelList(volumeDao.Enumerate(pool)), managedStatus);
        }

        /// <summary>
        /// ホストが持つDataStoreにあるファイル・フォルダの一覧を取得します。
        /// </summary>
        /// <param name="manager">アプライアンスへの接続情報を持ったManagerオブジェクト</param>
        /// <param name="diskPartition">データストア情報</param>
        /// <param name="folderPath">取得するフォルダのパス</param>
        /// <returns>ファイル・フォルダの一覧</returns>
        public static IEnumerable<DatastoreFile> GetDatastoreFiles(Manager manager, DiskPartition diskPartition
            , string folderPath)
        {
            // The factory picks the operation for this manager; a null result means no operation
            // is available for it.
            var operation = Provider.OperationFactory.GetDatastoreFiles(manager, diskPartition, folderPath);

            if (operation == null)
            {
                // 未実装あるいはエラー用ログ
                Logger.DebugLogging(DLevel.WARN, "operation == null");
                // Every failure path returns an empty sequence after a warning log, so callers
                // cannot tell a failure from an empty folder.
                return Enumerable.Empty<DatastoreFile>();
            }

            // ファイル・フォルダ一覧を取得する
            operation.Invoke();

            // An error recorded in the operation's Exception property is logged, and the caller
            // gets an empty result instead of the error.
            if (operation.Exception != null)
            {
                // エラー用ログ
                Logger.DebugLogging(DLevel.WARN, "operation.Exception");
                return Enumerable.Empty<DatastoreFile>();
            }

            if (operation.Files == null)
            {
                // エラー用ログ
                Logger.DebugLogging(DLevel.WARN, "operation.Files");
                return Enumerable.Empty<DatastoreFile>();
            }

            return operation.Files;
        }

        /// <summary>
        /// ホストが持つDataStoreにあるファイル・フォルダを取得します。
        /// </summary>
        /// <param name="manager">アプライアンスへの接続情報を持ったManagerオブジェクト</param>
        /// <param name="diskPartition">データストア情報</param>
        /// <param name="filePath">取得するファイル、またはフォルダのパス</param>
        /// <returns>指定したパスのファイル・ディレクトリ</returns>
        public static DatastoreFile GetDatastoreFile(Manager manager, DiskPartition diskPartition
            , string filePath)
        {
            // Both '/' and '\' separate segments. For example, "vm/disk1.vmdk" gives fileName
            // "disk1.vmdk" and folderPath "vm/", while "disk1.vmdk" gives an empty folderPath.
            var fileName = filePath.Split(new char[] { '/', '\\' }).Last();
            // Only the last segment is removed from the end of the path.
            var folderPath = filePath.Substring(0, filePath.Length - fileName.Length);

            // ファイルが見つからないときは、フォルダして取得する
            foreach (var file in GetDatastoreFiles(manager, diskPartition, folderPath))
            {
                // string.Compare here is case-sensitive, so "Disk1.vmdk" does not match
                // "disk1.vmdk".
                if (string.Compare(file.Name, fileName) == 0)
                {
                    return file;
                }
            }

            // As a fallback, the listing requested with a null folder path is searched for an
            // entry named by the whole path; for example, a request for "vm/sub" matches an entry
            // whose Name is "vm/sub".
            foreach (var folder in GetDatastoreFiles(manager, diskPartition, null))
            {
                if (string.Compare(folder.Name, filePath) == 0)
                {
                    return folder;
                }
            }

            // One call can issue two provider listings, one for each loop, before returning null.
            return null;
        }

        /// <summary>
        /// ホストが持つDataStoreにあるファイル・フォルダ(ファイルのタイプ指定)を取得します。
        /// </summary>
        /// <param name="manager">アプライアンスへの接続情報を持ったManagerオブジェクト</param>
        /// <param name="diskPartition">データストア情報</param>
        /// <param name="filePath">取得するファイル名</param>
        /// <param name="type">ファイル・フォルダ種別</param>
        /// <returns>指定したパスのファイル</returns>
        public static DatastoreFile GetDatastoreFile(Manager manager, DiskPartition diskPartition
            , string filePath, DatastoreFileType type)
        {
            // The type is checked only on the first match; if that entry has another type, the
            // result is null without any further search.
            var file = GetDatastoreFile(manager, diskPartition, filePath);

            if (file != null && file.Type == type)
            {
                return file;
            }

            return null;
        }

        /// <summary>
        /// RDMディスク情報取得時のLUN番号を取得します
        /// </summary>
        /// <param name="session">データベースと接続するためのトランザクション・オブジェクト</param>
        /// <param name="disk">ディスクパーティション情報</param>
        /// <param name="profile">プロファイル情報</param>
        /// <returns>ディスクパーティション情報</returns>
        public static DiskPartition ConvertRdmToLun(Transaction session, DiskPartition disk, MachineProfile profile)
        {
            // Disks without the DiskTypeRDMLun flag are returned untouched, and profile is not
            // read for them.
            if ((disk.Type & DiskType.DiskTypeRDMLun) != DiskType.DiskTypeRDMLun)
            {
                return disk;
            }

            // ディスクパーティションと紐付くプロファイル情報を取得
            var lookupStorageProfile = profile.StorageProfiles.FirstOrDefault(s =>
                {
                    // The first storage profile tied to this VM disk partition wins.
                    return s.VMDiskPartitionId == disk.Identifier;
                });

            if (lookupStorageProfile == null)
            {
                return disk;
            }

            // DBから取得した名前と上書き
            if (!string.IsNullOrWhiteSpace(lookupStorageProfile.PhysicalName))
            {
                // The disk object passed in is renamed in place, and the same instance is
                // returned; a blank PhysicalName keeps the current name.
                disk.Name = lookupStorageProfile.PhysicalName;
            }

            return disk;
        }

        /// <summary>
        /// 指定したデータストアに対して関係性を持つテンプレートを返す処理
        /// </summary>
        /// <param name="session">ConfigurationManagement</param>
        /// <param name="datastore">対象のDataStore</param>
        /// <returns>対象のdatastoreの持つ template listを返す</returns>
        public static List<Model.Scenario> GetTemplate(Transaction session, DiskPartition datastore)
        {
            List<Model.Scenario> templateList = new List<Model.Scenario>();

            // A null session or datastore gives an empty list rather than an exception.
            if (session == null || datastore == null)
                return templateList;

            var scenarioDao = session.GetDao<Dao.Scenario>();
            //データストアからテンプレートマシンを取得
            templateList.AddRange(scenarioDao.Enumerate(datastore, ScenarioType.Template));
            // Template scenarios come first, followed by those matching the combined Capture and
            // Vm_Capture type value.
            templateList.AddRange(scenarioDao.Enumerate(datastore, ScenarioType.Capture | ScenarioType.Vm_Capture));

            return templateList;
        }

        /// <summary>
        /// ボリューム一覧表示メッセージで表示する文字列を取得する。
        /// </summary>
        /// <param name="Culture">カルチャ情報</param>
        /// <param name="session">ConfigurationManagement</param>
        /// <param name="diskArray">DiskArray</param>
        /// <param name="storageProfileList">StorageProfile</param>
        /// <param name="machineName">マシン名</param>
        /// <param name="managerType">ManagerType</param>
        /// <returns>ディスクボリューム情報</returns>
        public static string GetDiskVolumeLogString(
            CultureInfo Culture, Transaction session, Model.DiskArray diskArray,
            IList<StorageProfile> storageProfileList, string machineName, ManagerType managerType)
        {
            var poolDao = session.GetDao<Dao.StoragePool>();
            var diskVolumeDao = session.GetDao<Dao.DiskVolume>();
            // With a limit of 2, three or more profiles produce two entries followed by ", ...".
            // For example, three volumes give "[A1/P1] V1(1.00GB), [A1/P1] V2(2.00GB), ...".
            const int maxVolumeNameCount = 2;   // ログに表示するボリューム名の最大数
            int diskVolumeCount = 0;
            // ディスクボリューム情報
            String diskVolumeInfo = "";

            // An empty profile list yields "(name - )" with nothing after the dash.
            foreach (var storageProfile in storageProfileList)
            {
                // 2つ目以降はカンマ区切りで表示する
                if (diskVolumeCount >= maxVolumeNameCount)
                {
                    diskVolumeInfo += ", ...";
                    break;
                }
                else if (diskVolumeCount >= 1)
                {
                    diskVolumeInfo += ", ";
                }

                DiskVolume diskVolume = null;
                // Arrays of most manager types are searched by volume number; NetAppStorage,
                // Symmetrix and StorageController arrays are searched by name, with the third
                // argument false.
                if (managerType != ManagerType.NetAppStorage &&
                    managerType != ManagerType.Symmetrix &&
                    managerType != ManagerType.StorageController)
                {
                    diskVolume = diskVolumeDao.ReadByNumber(diskArray.Identifier, storageProfile.Number);
                }
                else
                {
                    diskVolume = diskVolumeDao.ReadByName(diskArray.Identifier, storageProfile.Name, false);
                }
                if (diskVolume == null)
                {
                    // A volume the DAO does not find is still listed, under the profile's name
                    // with size 0, shown as 0.00GB.
                    diskVolume = new DiskVolume
                    {
                        Identifier = Guid.Empty,
                        Name = storageProfile.Name,
                        Size = 0
                    };
                }

                string strPoolPath = "";
                // The pool lookup also runs for such a placeholder, with Guid.Empty as the volume
                // id.
                var pool = poolDao.ReadByDiskVolumeId(diskVolume.Identifier);

                // The path segment is "/" plus the pool name, or plus its PoolId when the pool is
                // unnamed; with no pool, no segment is added.
                if (pool != null)
                    strPoolPath = "/" + (!string.IsNullOrEmpty(pool.Name) ? pool.Name : pool.PoolId);

                // For example, array "A1", pool "P1" and volume "V1" of 2048 MB give "[A1/P1]
                // V1(2.00GB)".
                diskVolumeInfo += string.Format("[{0}{1}] {2}({3}GB)",
                    diskArray.Name,
                    strPoolPath,
                    diskVolume.Name,
                    ConvertVolumeSize(diskVolume.Size).ToString("F2"));

                ++diskVolumeCount;
            }

            // ログ出力対象の文字列を組み立てて、渡す
            return String.Format("({0} - {1})", machineName, diskVolumeInfo);
        }

        /// <summary>
        /// 対象マシンで指定したストレージ設定が全て取得できるかを返す
        /// </summary>
        /// <param name="session">ConfigurationManagement</param>
        /// <param name="machine">Machine</param>
        /// <param name="diskArray">DiskArray</param>
        /// <param name="storageProfileList">StorageProfile</param>
        /// <param name="managerType">ManagerType</param>
        /// <returns>機能・性能条件指定確認用フラグ</returns>
        public static bool IsEnoughStorageSetting(Transaction session, Model.Machine machine,
            Model.DiskArray diskArray, IList<Model.StorageProfile> storageProfileList, ManagerType managerType)
        {
            var partsDao = session.GetDao<Dao.Parts>();
            var ctrlDao = session.GetDao<Dao.DiskController>();
            var diskVolumeDao = session.GetDao<Dao.DiskVolume>();

            // Holds one flag per distinct volume, false until some profile's address reaches a
            // controller on that volume's array.
            var findVolume = new Dictionary<Guid, bool>();

            foreach (var storageProfile in storageProfileList)
            {
                DiskVolume diskVolume = null;

                // The lookup depends on the manager type: by number for StorageServer and Clarix,
                // by name with the third argument true for Symmetrix, and by name with false for
                // every other type.
                if (managerType == ManagerType.StorageServer || managerType == ManagerType.Clarix)
                {
                    diskVolume = diskVolumeDao.ReadByNumber(diskArray.Identifier, storageProfile.Number);
                }
                else if (managerType == ManagerType.Symmetrix)
                {
                    diskVolume = diskVolumeDao.ReadByName(diskArray.Identifier, storageProfile.Name, true);
                }
                else
                {
                    diskVolume = diskVolumeDao.ReadByName(diskArray.Identifier, storageProfile.Name, false);
                }

                // physicLunは配下のディスクアレイの構成を取得しない
                if (diskVolume != null && diskVolume.Type != DiskVolumeType.PhysicLun)
                {
                    var controllers = new List<DiskController>();
                    // Controllers are gathered from every part that the profile's address finds.
                    foreach (var port in partsDao.Find(storageProfile.Address))
                    {
                        controllers.AddRange(ctrlDao.Enumerate(port));
                    }

                    if (!findVolume.ContainsKey(diskVolume.Identifier))
                    {
                        findVolume.Add(diskVolume.Identifier, false);
                    }
                    else if (findVolume[diskVolume.Identifier])
                    {
                        // A volume already satisfied by an earlier profile is skipped. A volume
                        // still false gets another chance with this profile's controllers, so two
                        // profiles for the same volume, where only the second address reaches the
                        // array, still end true.
                        continue;
                    }
                    foreach (var controller in controllers)
                    {
                        // A controller counts when it sits on the same disk array as the volume;
                        // one match is enough, so the scan stops there.
                        if (controller.DiskArrayId.Equals(diskVolume.DiskArrayId))
                        {
                            findVolume[diskVolume.Identifier] = true;
                            break;
                        }
                    }
                }
            }

            // Any recorded volume left false makes the answer false. An empty profile list, or one
            // that holds only missing volumes or physical LUNs, returns true.
            foreach (var volumeFlag in findVolume.Values)
            {
                if (volumeFlag == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
