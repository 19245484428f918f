/*
 * Keeps the configuration records for disk partitions under a disk volume in step with scanned
 * data, and takes one of two paths for each partition. Physical partitions own datastore files,
 * which are read, scanned, created, updated and deleted through the datastore file builder. Any
 * other partition carries a single lower partition, which is handled by the datastore builder and
 * linked to an ISO or virtual disk file. Three per-instance caches make sure the scan and update
 * of one element's files, and the listing of one datastore's files, each happen only once per
 * builder instance. Connection work is queued through Cmdb.Request or Cmdb.Commit as callbacks
 * that return whether anything changed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {

    internal sealed class DiskImageBuilder : DiskPartitionBuilderBase<DiskVolume> {
        /// <summary>
        /// Maps a target ElementId to the update structure whose datastore files were scanned in
        /// ScanUpdateLowerStructures. A second scan for the same target is skipped, and
        /// UpdateLowerStructures reuses the stored structure's file collection instead of the one
        /// it is passed.
        /// </summary>
        Dictionary<Guid, DiskPartitionStructure> scanUpdateMap = new Dictionary<Guid, DiskPartitionStructure>();
        /// <summary>
        /// Holds the ElementIds whose datastore files UpdateLowerStructures has already updated, so
        /// that later update calls for the same target do nothing for the files.
        /// </summary>
        HashSet<Guid> updateDone = new HashSet<Guid>();
        /// <summary>
        /// For each parent datastore ElementId, holds its files keyed by Name, filled on first
        /// lookup. If two files share a name, the one enumerated last wins.
        /// </summary>
        Dictionary<Guid, Dictionary<String, DatastoreFile>> datastoreToFiles = new Dictionary<Guid, Dictionary<String, DatastoreFile>>();

        /// <summary>
        /// Returns null for a null model. For a physical partition, each connected datastore file
        /// is read; ImageFile entries go to DatastoreFileCollection, other types go to
        /// CachedDatastoreFiles, and files whose structure reads as null are dropped. For any other
        /// partition, only the first enumerated lower partition is read into DiskPartition, and if
        /// there is none the property is left unset.
        /// </summary>
        public sealed override DiskPartitionStructure ReadStructure(DiskPartition model) {
            if (model == null) {
                return null;
            }
            DiskPartitionStructure structure = new DiskPartitionStructure(model);
            if (IsPhysical(model)) {
                foreach (DatastoreFile df in Cmdb.Dao.DatastoreFile.Enumerate(model)) {
                    DatastoreFileStructure dfStructure = Cmdb.Builder.DatastoreFile.ReadStructure(df);
                    if (dfStructure != null) {
                        if (df.Type == DatastoreFileType.ImageFile) {
                            structure.DatastoreFileCollection.Add(dfStructure);
                        } else {
                            structure.CachedDatastoreFiles.Add(dfStructure);
                        }
                    }
                }
            } else {
                foreach (DiskPartition dp in Cmdb.Dao.DiskPartition.Enumerate(model)) {
                    structure.DiskPartition = Cmdb.Builder.Datastore.ReadStructure(dp);
                    break;
                }
            }

            return structure;
        }

        protected sealed override void ConnectToUpper(DiskPartitionStructure target, DiskVolume upper) {
            // Persists the link upward by writing the volume's Identifier into DiskVolumeId and
            // updating the record at once.
            target.Model.DiskVolumeId = upper.Identifier;
            Cmdb.Dao.DiskPartition.Update(target.Model);
        }

        /// <summary>
        /// For a physical RDM partition this only complements the RDM data. A datastore is
        /// complemented and then its files are scanned, but only when SkipDatastoreFile is false
        /// and the structure is Representative. For any other partition the lower partition is
        /// passed on to the datastore scan even when it is null.
        /// </summary>
        protected sealed override void ScanCreateLowerStructures(DiskPartitionStructure create) {
            if (IsPhysical(create)) {
                if (IsRdm(create)) {
                    ComplementRdm(create);
                } else if (IsDatastore(create)) {
                    ComplementDatastore(create);
                    if (create.SkipDatastoreFile) {
                        ; // noop
                    } else if (!create.Representative) {
                        ; // noop
                    } else {
                        Cmdb.Builder.DatastoreFile.ScanCreateStructures(create.DatastoreFileCollection);
                    }
                }
            } else {
                // SSを生成する場合はListDatastoresを呼び出したタイミングで行う。
                // ※ PVM v2.2 では、SSのMountPointとDeviceFilePathnを結び付けるため、ConnectedTo、ConnectedFromを行うので、
                //    DSはListDatastoresを呼んだ段階でPVMServerのCMDBに登録する。
                if (create.DiskPartition != null) {
                    // FromVM is set, and raw partitions are complemented as RDM, before the
                    // datastore scan so that the scan sees both.
                    create.DiskPartition.FromVM = true;
                    if (IsRaw(create)) {
                        ComplementRdm(create.DiskPartition);
                    }
                }
                Cmdb.Builder.Datastore.ScanCreateStructure(create.DiskPartition);
            }
        }

        /// <summary>
        /// The physical path is taken when either side is physical, so a change between kinds is
        /// still handled here. File scanning is done once per target ElementId, and the update used
        /// for it is recorded for UpdateLowerStructures.
        /// </summary>
        protected sealed override void ScanUpdateLowerStructures(DiskPartitionStructure target, DiskPartitionStructure update) {

            if (IsPhysical(target) || IsPhysical(update)) {
                if (IsRdm(update)) {
                    ComplementRdm(update);
                } else if (IsDatastore(update)) {
                    if (update.SkipDatastoreFile) {
                        ; // noop
                    } else if (scanUpdateMap.ContainsKey(target.ElementId)) {
                        ; // noop
                    } else {
                        Cmdb.Builder.DatastoreFile.ScanUpdateStructures(target.DatastoreFileCollection, update.DatastoreFileCollection, target.Model);
                        scanUpdateMap[target.ElementId] = update;
                    }
                }
            } else {
                // SSを生成する場合はListDatastoresを呼び出したタイミングで行う。
                // ※ PVM v2.2 では、SSのMountPointとDeviceFilePathnを結び付けるため、ConnectedTo、ConnectedFromを行うので、
                //    DSはListDatastoresを呼んだ段階でPVMServerのCMDBに登録する。
                if (update.DiskPartition != null) {
                    update.DiskPartition.FromVM = true;
                    if (IsRaw(update))
                    {
                        ComplementRdm(update.DiskPartition);
                    }
                }
                Cmdb.Builder.Datastore.ScanUpdateStructures(target.DiskPartition, update.DiskPartition, target.Model);
            }

        }

        /// <summary>
        /// A structure that skips its datastore files gets priority 10; every other structure gets
        /// 1.
        /// </summary>
        protected sealed override void SetCreatePriority(DiskPartitionStructure create) {
            create.CreatePriority = create.SkipDatastoreFile ? 10 : 1;
        }

        /// <summary>
        /// A physical partition queues its tag copy and then creates its datastore files unless it
        /// skips them. For any other partition the lower datastore structure is created first, and
        /// then a request is queued to connect the partition to an ISO or virtual disk file.
        /// </summary>
        protected sealed override void CreateLowerStructures(DiskPartitionStructure create, DiskVolume upper) {
            if (IsPhysical(create)) {
                Cmdb.Request(create.ElementId, create.Model, () => SetStorageTags(create));
                if (IsDatastore(create)) {
                    if (create.SkipDatastoreFile) {
                        ; // noop
                    } else {
                        Cmdb.Builder.DatastoreFile.CreateStructures(create.DatastoreFileCollection, create.Model);
                    }
                }
            } else {
                Cmdb.Builder.Datastore.CreateStructure(create.DiskPartition, create.Model);
                if (IsIsoImage(create)) {
                    Cmdb.Request(create.ElementId, create.Model, () => ConnectIsoFile(create));
                } else {
                    Cmdb.Request(create.ElementId, create.Model, () => ConnectVirtualDiskFile(create));
                }
            }
        }

        //ストレージ管理対象接続情報生成。
        bool SetStorageTags(DiskPartitionStructure image) {
            // Copies each tag keyword of the matching storage volume onto this partition as a new
            // Tag. For example, a volume with two tags yields two tags parented to image.ElementId
            // and the method returns true. It returns false when no volume matches or the volume
            // has no tags.
            DiskVolume volume = ReadLD(image);
            if (volume == null) {
                return false;
            }
            var newTags = new List<Tag>();
            foreach (Tag tag in Cmdb.Dao.Tag.Enumerate(volume.ElementId)) {
                var newTag = new Tag();
                newTag.Keyword = tag.Keyword;
                newTag.ParentId = image.ElementId;
                newTag.ParentType = ElementType.DiskPartition;
                newTags.Add(newTag);
            }
            if (newTags.Count > 0) {
                foreach (var tag in newTags) {
                    Cmdb.Dao.Tag.Create(tag);
                }
                return true;
            }
            return false;
        }

        DiskVolume ReadLD(DiskPartitionStructure image) {
            // The volume is looked up by remote host name and mount point when both are present,
            // otherwise by unique id, and otherwise no volume is found.
            if (!IsEmpty(image.Model.RemoteHostName) && !IsEmpty(image.Model.MountPoint)) {
                return Cmdb.Dao.DiskVolume.ReadOfStorageVolumeByIpAndMountPoint(image.Model.RemoteHostName, image.Model.MountPoint);
            } else if (!IsEmpty(image.UniqueId)) {
                return Cmdb.Dao.DiskVolume.ReadOfStorageVolumeByUniqueId(image.UniqueId);
            } else {
                return null;
            }
        }

        protected sealed override void DeleteLowerStructures(DiskPartitionStructure target) {
            if (IsPhysical(target)) {
                // Both the image files and the cached non-image files read by ReadStructure are
                // deleted, so that no file record stays under the partition.
                Cmdb.Builder.DatastoreFile.DeleteStructures(target.DatastoreFileCollection, null);
                Cmdb.Builder.DatastoreFile.DeleteStructures(target.CachedDatastoreFiles, null);
            } else {
                // SSのBuildでの削除はDiskでは行わない。TargetのListView化に伴い、Targetでの管理に切り替える。
                // 結果的に、SS配下のDeviceは、SSに関係する参照(TagライブラリなどはTagライブラリの洗い替え実施時に削除される)が先に削除されるため、孤立する
                // 例)
                //  ServerCに接続されているTag(Library)は、Serverの次のBuildで削除されるが、そのTagを入力としたルールがあった場合、
                //  ServerCを管理しているSS配下のSSDeviceは、SS配下のDiskVolumeBuildで削除されるため、ServerCに関連する参照は孤立する
                //  (ルールで使用するTagはServerCを管理しているSSStorageDeviceよりも後に生成されるTagになるため、S配下のCacheを探しても存在しない)。
                Cmdb.Builder.Datastore.DeleteStructure(target.DiskPartition, null);
            }
        }

        /// <summary>
        /// Updates the lower structures. On a VM-only server, when the target is RDM and the update
        /// is RDM or an RDM candidate with a different size, only the size is passed on and the
        /// method returns early, skipping the file update. For example, a target of 100 and an
        /// update of 200 set every virtual partition under the update to 200. Otherwise datastore
        /// files are updated at most once per target.
        /// </summary>
        protected sealed override void UpdateLowerStructures(DiskPartitionStructure target, DiskPartitionStructure update, DiskVolume upper) {
            if (IsPhysical(target) || IsPhysical(update)) {

                if (Cmdb.Builder.IsOnlyVMServer && IsRdm(target)) {
                    // ディスクタイプ変更(Local[SS仮想]⇔RDM候補、RDM⇔RDM候補)の時。

                    // 容量変更の時はVirtualDiskも変更する。
                    if (IsRdm(update) || IsRdmCandidate(update)) {
                        if (target.Model.Size != update.Model.Size) {
                            UpdateVirtualDiskImageSize(update.Model);
                            return;
                        }
                    }
                }
                if (IsDatastore(update)) {
                    if (update.SkipDatastoreFile) {
                        ; // noop
                    } else if (updateDone.Contains(target.ElementId)) {
                        ; // noop
                    } else {
                        DiskPartitionStructure sUpdate;
                        // If the scan phase recorded nothing for this target, the files are
                        // scanned now against this update, and that update serves as the source.
                        if (!scanUpdateMap.TryGetValue(target.ElementId, out sUpdate)) {
                            Cmdb.Builder.DatastoreFile.ScanUpdateStructures(target.DatastoreFileCollection, update.DatastoreFileCollection, target.Model);
                            sUpdate = update;
                        }
                        Cmdb.Builder.DatastoreFile.UpdateStructures(target.DatastoreFileCollection, sUpdate.DatastoreFileCollection, target.Model, true);
                        updateDone.Add(target.ElementId);
                    }
                }

            } else {
                // The raw flag tells the datastore update whether to treat the lower partition as
                // raw. For virtual disks, a partition with no connected file gets a connect
                // request. When the connected file is already the destination, only its disk type
                // is committed. Any other case gets a reconnect request, which may also have to
                // create the file.
                Cmdb.Builder.Datastore.UpdateStructures(target.DiskPartition, update.DiskPartition, target.Model, IsRaw(update));
                if (IsIsoImage(update)) {
                    Cmdb.Request(update.ElementId, update.Model, () => ReconnectIsoFile(update));
                } else {
                    DatastoreFile connected = GetConnectedDatastoreFile(update);
                    if (connected == null) {
                        Cmdb.Request(update.ElementId, update.Model, () => ConnectVirtualDiskFile(update));
                    } else {
                        DatastoreFile destination = GetDestinationDatastoreFile(update);
                        if ((destination != null) && (connected.ElementId == destination.ElementId)) {
                            Cmdb.Commit(() => UpdateVirtualDiskFile(connected, update));
                        } else {
                            Cmdb.Request(update.ElementId, update.Model, () => ReconnectVirtualDiskFile(update, connected, destination));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Links an ISO image only to a file that already exists in the datastore under
        /// DeviceFilePath and never creates one; it returns false when no such file exists.
        /// </summary>
        bool ConnectIsoFile(DiskPartitionStructure image) {
            DatastoreFile file = GetDestinationDatastoreFile(image);
            if (file == null) {
                return false;
            } else {
                return ConnectDatastoreFile(image, file);
            }
        }

        /// <summary>
        /// Current and wanted file decide the action: with neither there is nothing to do; with
        /// only a wanted file it connects; with only a current file it disconnects; when both are
        /// the same ElementId it does nothing; when they differ it moves the link.
        /// </summary>
        bool ReconnectIsoFile(DiskPartitionStructure image) {
            DatastoreFile from = GetConnectedDatastoreFile(image);
            DatastoreFile to = GetDestinationDatastoreFile(image);
            if (from == null) {
                if (to == null) {
                    return false;
                } else {
                    return ConnectDatastoreFile(image, to);
                }
            } else {
                if (to == null) {
                    return DisconnectDatastoreFile(image, from);
                } else {
                    if (from.ElementId == to.ElementId) {
                        return false;
                    } else {
                        return ReconnectDatastoreFile(image, from, to);
                    }
                }
            }
        }

        /// <summary>
        /// When no file matches DeviceFilePath, a virtual disk file is created. The method returns
        /// false only if creation was refused.
        /// </summary>
        bool ConnectVirtualDiskFile(DiskPartitionStructure image) {
            DatastoreFile to = GetDestinationDatastoreFile(image);
            if (to == null) {
                to = CreateVirtualDiskFile(image);
                if (to == null) {
                    return false;
                }
            }
            ConnectDatastoreFile(image, to);
            return true;
        }

        /// <summary>
        /// With no destination, a new file is created and the link moved to it. Otherwise the
        /// destination's disk type is brought up to date before the link is moved.
        /// </summary>
        bool ReconnectVirtualDiskFile(DiskPartitionStructure image, DatastoreFile current, DatastoreFile destination) {
            if (destination == null) {
                DatastoreFile create = CreateVirtualDiskFile(image);
                if (create == null) {
                    return false;
                }
                ReconnectDatastoreFile(image, current, create);
            } else {
                UpdateVirtualDiskFile(destination, image);
                ReconnectDatastoreFile(image, current, destination);
            }
            return true;
        }

        bool ConnectDatastoreFile(DiskPartitionStructure image, DatastoreFile to) {
            Cmdb.Dao.Connect(to, image.Model);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, image.Model, to);
            return true;
        }

        bool DisconnectDatastoreFile(DiskPartitionStructure image, DatastoreFile from) {
            Cmdb.Dao.Disconnect(from, image.Model);
            Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, image.Model, from);
            return true;
        }

        bool ReconnectDatastoreFile(DiskPartitionStructure image, DatastoreFile from, DatastoreFile to) {
            Cmdb.Dao.Disconnect(from, image.Model);
            Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, image.Model, from);
            Cmdb.Dao.Connect(to, image.Model);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, image.Model, to);
            return true;
        }

        /// <summary>
        /// The new file is named after DeviceFilePath so that later lookups by path can find it. It
        /// is connected to the lower datastore partition's model, while the image itself is
        /// connected by the caller.
        /// </summary>
        DatastoreFile CreateVirtualDiskFile(DiskPartitionStructure image) {
            if (!IsConnectableToDatastoreFile(image)) {
                return null;
            }

            DatastoreFile file = new DatastoreFile();
            file.Name = image.Model.DeviceFilePath;
            file.Type = DatastoreFileType.VirtualDiskFile;
            file.VirtualDiskType = image.Model.Type;
            Cmdb.Dao.DatastoreFile.Create(file);
            Logger.Cmdb.Trace(Resource.Cmdb_Created, file);
            Cmdb.Dao.Connect(file, image.DiskPartition.Model);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, image.DiskPartition.Model, file);
            return file;
        }

        /// <summary>
        /// Writes the image's disk type onto the file. It returns false when the types are equal,
        /// or when both share a primary type and the image's type is only that primary type, so no
        /// update is written in that case.
        /// </summary>
        bool UpdateVirtualDiskFile(DatastoreFile file, DiskPartitionStructure image) {
            if (file.VirtualDiskType == image.Model.Type) {
                return false;
            }
            // 原因不明だが、共に基本タイプのディスクで種類だけ違う deltaDisk と vmfsSparse の間でエラーになる。回避。
            if (IsSamePrimaryType(file.VirtualDiskType, image.Model.Type) && IsOnlyPrimaryType(image.Model.Type)) {
                return false;
            }
            file.VirtualDiskType = image.Model.Type;
            Cmdb.Dao.DatastoreFile.Update(file);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, file);
            return true;
        }

        /// <summary>
        /// Returns the first file connected to the partition, or null when there is none.
        /// </summary>
        DatastoreFile GetConnectedDatastoreFile(DiskPartitionStructure image) {
            foreach (DatastoreFile file in Cmdb.Dao.DatastoreFile.Enumerate(image.Model)) {
                return file;
            }
            return null;
        }

        /// <summary>
        /// Finds the file in the parent datastore whose Name equals DeviceFilePath. The default
        /// string comparer is used, so the match is exact and case-sensitive. The datastore's files
        /// are listed once and then served from datastoreToFiles.
        /// </summary>
        DatastoreFile GetDestinationDatastoreFile(DiskPartitionStructure image) {
            if (!IsConnectableToDatastoreFile(image)) {
                return null;
            }

            DiskPartitionStructure parent = image.DiskPartition;
            Dictionary<String, DatastoreFile> files;
            if (!datastoreToFiles.TryGetValue(parent.ElementId, out files)) {
                files = new Dictionary<string, DatastoreFile>();
                foreach (DatastoreFile file in Cmdb.Dao.DatastoreFile.Enumerate(parent.Model)) {
                    files[file.Name] = file;
                }
                datastoreToFiles[parent.ElementId] = files;
            }

            DatastoreFile destination;
            if (!files.TryGetValue(image.Model.DeviceFilePath, out destination)) {
                return null;
            }

            return destination;
        }

        /// <summary>
        /// A file can be linked only when the partition has a lower partition with a non-empty
        /// ElementId and a non-empty DeviceFilePath.
        /// </summary>
        bool IsConnectableToDatastoreFile(DiskPartitionStructure image) {
            if (image.DiskPartition == null) {
                return false;
            }
            if (image.DiskPartition.ElementId == Guid.Empty) {
                return false;
            }
            if (String.IsNullOrEmpty(image.Model.DeviceFilePath)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every virtual partition under the physical one gets its own commit that sets the
        /// physical size.
        /// </summary>
        void UpdateVirtualDiskImageSize(DiskPartition physicalDiskImage) {
            // DiskPartitionを読み込み直すと、レプリケーション元でReadStructureした際に設定したプロパティも取得されてしまう(無効になってしまう)ので、キャッシュから読む。
            var virtualDiskImages = new List<DiskPartition>(Cmdb.Dao.DiskPartition.Enumerate(physicalDiskImage));
            foreach (var virtualDiskImage in virtualDiskImages) {
                CommitUpdateImageSize(virtualDiskImage, physicalDiskImage.Size);
            }
        }

        void CommitUpdateImageSize(DiskPartition image, int size) {
            Cmdb.Commit(image, image.Identifier, () => UpdateImageSize(image, size));
        }

        /// <summary>
        /// Re-reads the partition by Identifier. It returns false when the record is gone or
        /// already has that size, so an unchanged size causes no write.
        /// </summary>
        bool UpdateImageSize(DiskPartition image, int size) {
            DiskPartition target = Cmdb.Dao.DiskPartition.Read(image.Identifier);
            if (target == null) {
                return false;
            }
            if (target.Size == size) {
                return false;
            }
            target.Size = size;
            Cmdb.Dao.DiskPartition.Update(target);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, image);
            return true;
        }

        protected sealed override Boolean IsDeletable(DiskPartition target) {
            if (IsFaulty(target)) {
                // 障害で消えていたなら、disconnect後に、LD配下には配置物が無ければエレメントを依存なしで削除できる。
                return !HasElements<DiskPartition>(Cmdb.Dao.DiskPartition.Enumerate(target));
            } else {
                // disconnected 状態まで無ければ、存在してしまっている。
                return Cmdb.Disconnected.Contains<DiskVolume>(target);
            }
        }

        /// <summary>
        /// Null arguments throw. An ISO image on either side never matches here, and unique ids
        /// must agree before the general comparison runs.
        /// </summary>
        public sealed override Boolean IsSameForCreate(DiskPartitionStructure s1, DiskPartitionStructure s2) {
            if (s1 == null) {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null) {
                throw new ArgumentNullException("s2");
            }

            if (IsIsoImage(s1) || IsIsoImage(s2)) {
                // Isoはここでは判断しない
                return false;
            }

            if (!CompareUniqueId(s1, s2)) {
                return false;
            }

            return IsSame(s1, s2);
        }

        /// <summary>
        /// For update matching, only the type of the two structures is compared.
        /// </summary>
        public sealed override Boolean IsSameForUpdate(DiskPartitionStructure s1, DiskPartitionStructure s2) {
            if (s1 == null) {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null) {
                throw new ArgumentNullException("s2");
            }

            return IsSameType(s1, s2);
        }
    }
}
