/*
 * Keeps disk volume records in the configuration database in step with scanned volume structures
 * that sit under a disk controller. Each volume carries at most one disk partition structure, and
 * that partition is handed to the DiskImage builder. The overrides here create, read, update and
 * delete volume rows. They attach a volume to its controller through a relation holding Lun,
 * Weight, Limit and Reservation, and they decide when two volumes count as the same. Three
 * per-instance caches (readCache, dcIdRecorded and volumeToPartition) keep results between calls
 * for as long as the builder instance lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    using DiskController = ZenvoNor.Model.DiskController;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using ZenvoNor;
    using Resource = ZenvoNor.Provider.Resource;
    internal sealed class DiskVolumeBuilder : StructureBuilderBase<DiskVolume, DiskVolumeStructure, DiskController>
    {
        public DiskVolumeBuilder()
        { }

        protected sealed override void CreateEntity(DiskVolume model)
        {
            Cmdb.Dao.DiskVolume.Create(model);
        }

        protected sealed override void DeleteEntity(DiskVolume model)
        {
            Cmdb.Dao.DiskVolume.Delete(model);
        }

        /// <summary>
        /// Reads the stored row again and copies a field from update only while the stored value
        /// still equals target's, so a value changed in the database since target was read is kept.
        /// For example, stored Size 10, target 10 and update 20 gives 20, but stored 15 stays 15.
        /// Name is copied only when update's is non-empty. Returns false without writing when the
        /// row no longer exists, and issues at most one Update call.
        /// </summary>
        protected sealed override bool UpdateEntity(DiskVolume target, DiskVolume update)
        {
            var diskVolume = Cmdb.Dao.DiskVolume.Read(target.Identifier);
            if (diskVolume == null)
            {
                return false;
            }

            var change = false;
            if (this.IsSameExtendedParameters(diskVolume, target))
            {
                change = this.RefreshExtendedParameters(diskVolume, update);
            }
            if (diskVolume.Name == target.Name && !IsEmpty(update.Name) && diskVolume.Name != update.Name)
            {
                diskVolume.Name = update.Name;
                change = true;
            }
            if (diskVolume.SharedFlag == target.SharedFlag && diskVolume.SharedFlag != update.SharedFlag)
            {
                diskVolume.SharedFlag = update.SharedFlag;
                change = true;
            }
            if (diskVolume.Size == target.Size && diskVolume.Size != update.Size)
            {
                diskVolume.Size = update.Size;
                change = true;
            }
            if (diskVolume.Usage == target.Usage && diskVolume.Usage != update.Usage)
            {
                diskVolume.Usage = update.Usage;
                change = true;
            }
            if (diskVolume.Number == target.Number && diskVolume.Number != update.Number)
            {
                diskVolume.Number = update.Number;
                change = true;
            }

            // The controller id is settled once per volume on this instance: the first update
            // carrying a non-empty id is applied, and the identifier is recorded even when nothing
            // changed, so later updates for the same volume never move it to another controller.
            if (update.DiskControllerId != Guid.Empty && !this.dcIdRecorded.Contains(diskVolume.Identifier))
            {
                if (diskVolume.DiskControllerId != update.DiskControllerId)
                {
                    diskVolume.DiskControllerId = update.DiskControllerId;
                    change = true;
                }
                this.dcIdRecorded.Add(diskVolume.Identifier);
            }

            if (change)
            {
                Cmdb.Dao.DiskVolume.Update(diskVolume);
            }

            return change;
        }

        /// <summary>
        /// Volume identifiers whose DiskControllerId has already been settled by UpdateEntity on
        /// this builder instance.
        /// </summary>
        private HashSet<Guid> dcIdRecorded = new HashSet<Guid>();

        protected sealed override bool ExistsEntity(DiskVolume model)
        {
            return (Cmdb.Dao.DiskVolume.Read(model.Identifier) != null);
        }

        /// <summary>
        /// Partition structure found for each volume identifier by ReadStructure; a null entry is
        /// cached too, so a volume without partitions is not enumerated again.
        /// </summary>
        private Dictionary<Guid, DiskPartitionStructure> readCache = new Dictionary<Guid, DiskPartitionStructure>();

        public sealed override DiskVolumeStructure ReadStructure(DiskVolume model)
        {
            if (model == null)
            {
                return null;
            }

            var s = new DiskVolumeStructure(model);
            {
                DiskPartitionStructure dpold;
                // On the first read of a volume, the first partition that yields a structure is
                // kept and stamped with the volume's UniqueId. Every further one is treated as a
                // duplicate: a disconnect from the volume is requested, it is sent to the recycle
                // bin and it is logged. Later reads reuse the cached choice.
                if (!this.readCache.TryGetValue(model.Identifier, out dpold))
                {
                    dpold = null;
                    foreach (var dp in Cmdb.Dao.DiskPartition.Enumerate(model))
                    {
                        var dpnew = Cmdb.Builder.DiskImage.ReadStructure(dp);
                        if (dpnew != null)
                        {
                            if (dpold != null)
                            {
                                Cmdb.Request(dpnew.ElementId, dpnew.Model, () => Cmdb.Builder.DiskImage.Disconnect(dpnew, model));
                                Cmdb.RecycleBin.Send(dpnew);
                                Logger.Cmdb.Trace(Resource.Cmdb_FoundDuplication, dp);
                            }
                            else
                            {
                                dpold = dpnew;
                                dpold.UniqueId = model.UniqueId;
                            }
                        }
                    }
                    this.readCache[model.Identifier] = dpold;
                }
                s.DiskPartition = dpold;
            }
            return s;
        }

        protected sealed override void ConnectToUpper(DiskVolumeStructure target, DiskController upper)
        {
            // The relation row stores the structure's Lun, Weight, Limit and Reservation next to
            // the volume/controller pair.
            Cmdb.Dao.Connect(target.Model, upper, target.Lun, target.Weight, target.Limit, target.Reservation);
        }

        protected sealed override void DisconnectFromUpper(DiskVolumeStructure target, DiskController upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }

        protected sealed override void ScanCreateLowerStructures(DiskVolumeStructure create)
        {
            // The partition takes the volume's UniqueId before scanning, just as ReadStructure
            // stamps it on the read side.
            if (create.DiskPartition != null)
            {
                create.DiskPartition.UniqueId = create.Model.UniqueId;
            }
            Cmdb.Builder.DiskImage.ScanCreateStructure(create.DiskPartition);
        }

        protected sealed override void ScanUpdateLowerStructures(DiskVolumeStructure target, DiskVolumeStructure update)
        {
            // Stamps the update partition with the update volume's UniqueId before it is compared
            // with the target partition.
            if (update.DiskPartition != null)
            {
                update.DiskPartition.UniqueId = update.Model.UniqueId;
            }
            Cmdb.Builder.DiskImage.ScanUpdateStructures(target.DiskPartition, update.DiskPartition, target.Model);
        }

        protected sealed override void CreateLowerStructures(DiskVolumeStructure create, DiskController upper)
        {
            Cmdb.Builder.DiskImage.CreateStructure(create.DiskPartition, create.Model);
        }

        protected sealed override void DeleteLowerStructures(DiskVolumeStructure target)
        {
            // Unlike CreateStructure, which receives the volume model, the delete path passes null
            // as the second argument.
            Cmdb.Builder.DiskImage.DeleteStructure(target.DiskPartition, null);
        }

        protected sealed override void UpdateLowerStructures(DiskVolumeStructure target, DiskVolumeStructure update, DiskController upper)
        {
            // A relation rewrite is requested only when one of the four relation values differs;
            // the partition structures are updated in every case, with disconnectTarget set to
            // true.
            if (target.Lun != update.Lun
                || target.Weight != update.Weight
                || target.Limit != update.Limit
                || target.Reservation != update.Reservation)
            {
                Cmdb.Request(target.ElementId, target.Model, () => this.UpdateDiskVolumeRelation(target.Model, upper, update.Lun, update.Weight, update.Limit, update.Reservation));
            }
            Cmdb.Builder.DiskImage.UpdateStructures(target.DiskPartition, update.DiskPartition, target.Model, /*disconnectTarget*/true);
        }

        /// <summary>
        /// Returns false and writes nothing when no relation exists for this volume/controller
        /// pair; otherwise it overwrites all four values, saves and logs.
        /// </summary>
        private bool UpdateDiskVolumeRelation(DiskVolume diskVolume, DiskController diskController, int lun, int weight, int limit, int reservation)
        {
            var dvr = Cmdb.Dao.DiskVolumeRelation.Read(diskVolume.Identifier, diskController.Identifier);
            if (dvr == null)
            {
                return false;
            }
            dvr.Lun = lun;
            dvr.Weight = weight;
            dvr.Limit = limit;
            dvr.Reservation = reservation;
            Cmdb.Dao.DiskVolumeRelation.Update(dvr);
            Logger.Cmdb.Trace(Resource.Cmdb_UpdatedDiskVolumeRelation, diskVolume, diskController);
            return true;
        }

        /// <summary>
        /// A volume is deletable only when no relation row in the whole relation table names it and
        /// no volume group is enumerated for it.
        /// </summary>
        protected sealed override bool IsDeletable(DiskVolume target)
        {
            foreach (var dvr in Cmdb.Dao.DiskVolumeRelation.Enumerate())
            {
                if (dvr.DiskVolumeId == target.Identifier)
                {
                    return false;
                }
            }
            if (this.HasElements(Cmdb.Dao.VolumeGroup.Enumerate(target)))
            {
                return false;
            }
            return true;
        }

        protected sealed override IEnumerable<DiskVolume> EnumerateExisting()
        {
            return Cmdb.Dao.DiskVolume.Enumerate();
        }

        /// <summary>
        /// Types must match and must not be Undefined; when both sides carry a UniqueId, that alone
        /// decides. Otherwise the model's partition is fetched once per ElementId, cached even when
        /// null, and compared with the structure's partition. If either partition is missing, the
        /// result is false.
        /// </summary>
        public sealed override bool IsSameForCreate(DiskVolume m, DiskVolumeStructure s)
        {
            if (m == null) throw new ArgumentNullException("m");
            if (s == null) throw new ArgumentNullException("s");

            if (m.Type != s.Model.Type)
            {
                return false;
            }
            if (m.Type == DiskVolumeType.Undefined)
            {
                return false;
            }

            if (!IsEmpty(m.UniqueId) && !IsEmpty(s.Model.UniqueId))
            {
                return m.UniqueId == s.Model.UniqueId;
            }
            if (s.DiskPartition == null)
            {
                return false;
            }

            DiskPartition dp;
            var key = m.ElementId;
            if (!this.volumeToPartition.TryGetValue(key, out dp))
            {
                dp = Cmdb.GetDiskPartition(m);
                this.volumeToPartition[key] = dp;
            }
            if (dp == null)
            {
                return false;
            }
            return Cmdb.Builder.DiskImage.IsSame(dp, s.DiskPartition);
        }

        /// <summary>
        /// Partition looked up for each volume ElementId by IsSameForCreate; a cached null means no
        /// partition was found.
        /// </summary>
        private Dictionary<Guid, DiskPartition> volumeToPartition = new Dictionary<Guid, DiskPartition>();

        /// <summary>
        /// Same rules as the model overload, but both partitions come from the structures, so
        /// nothing is looked up or cached.
        /// </summary>
        public sealed override bool IsSameForCreate(DiskVolumeStructure s1, DiskVolumeStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");

            if (s1.Model.Type != s2.Model.Type)
            {
                return false;
            }
            if (s1.Model.Type == DiskVolumeType.Undefined)
            {
                return false;
            }

            if (!IsEmpty(s1.Model.UniqueId) && !IsEmpty(s2.Model.UniqueId))
            {
                return s1.Model.UniqueId == s2.Model.UniqueId;
            }
            if (s1.DiskPartition == null || s2.DiskPartition == null)
            {
                return false;
            }
            return Cmdb.Builder.DiskImage.IsSame(s1.DiskPartition, s2.DiskPartition);
        }

        /// <summary>
        /// Unlike the create checks, Undefined types are not rejected: they fall back to comparing
        /// Number and Name. Matching UniqueIds decide first. If exactly one side has a partition
        /// the result is false, if both do the partitions decide, and if neither does Number and
        /// Name decide.
        /// </summary>
        public sealed override bool IsSameForUpdate(DiskVolumeStructure s1, DiskVolumeStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");

            if (s1.Model.Type != s2.Model.Type)
            {
                return false;
            }
            if (s1.Model.Type == DiskVolumeType.Undefined)
            {
                return IsSameWithoutDiskPartition(s1, s2);
            }

            if (!IsEmpty(s1.Model.UniqueId) && !IsEmpty(s2.Model.UniqueId))
            {
                return s1.Model.UniqueId == s2.Model.UniqueId;
            }
            if (s1.DiskPartition != null)
            {
                if (s2.DiskPartition == null)
                {
                    return false;
                }
                else
                {
                    return Cmdb.Builder.DiskImage.IsSame(s1.DiskPartition, s2.DiskPartition);
                }
            }
            else  // s1.DiskPartition == null
            {
                if (s2.DiskPartition != null)
                {
                    return false;
                }
            }

            return IsSameWithoutDiskPartition(s1, s2);
        }

        /// <summary>
        /// Number must be equal, and Name must be equal or empty on both sides. For example, Number
        /// 1 on both with both names empty gives true, while Number 1 against 2 gives false.
        /// </summary>
        private bool IsSameWithoutDiskPartition(DiskVolumeStructure s1, DiskVolumeStructure s2)
        {
            return ((s1.Model.Number == s2.Model.Number) 
                && (IsEmpty(s1.Model.Name) && IsEmpty(s2.Model.Name) || (s1.Model.Name == s2.Model.Name)));
        }
    }
}
