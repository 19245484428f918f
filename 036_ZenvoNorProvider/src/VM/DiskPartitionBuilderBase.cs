/*
 * Base for builders of disk partition records, generic over the model they sit beneath. It
 * supplies the DAO create, delete and existence steps and a field-by-field UpdateEntity that
 * writes only fields whose stored value still matches the caller's target. It also provides type
 * tests on the DiskType flags (datastore, RDM, raw, RDM candidate, physical) and identity checks
 * (IsSame, IsSameType, CompareUniqueId), which derived builders combine into their own create and
 * update matching. UpdateOnlyPartial lets a derived builder skip the ISO and VM directory
 * availability fields.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    internal abstract class DiskPartitionBuilderBase<TUpperModel> :
        StructureBuilderBase<DiskPartition, DiskPartitionStructure, TUpperModel>
        where TUpperModel : ModelBase, new()
    {
        /// <summary>
        /// 実体を生成します
        /// </summary>
        /// <param name="model">ディスクパーティション情報</param>
        protected sealed override void CreateEntity(DiskPartition model)
        {
            Cmdb.Dao.DiskPartition.Create(model);
        }

        /// <summary>
        /// 実体を削除します
        /// </summary>
        /// <param name="model">ディスクパーティション情報</param>
        protected sealed override void DeleteEntity(DiskPartition model)
        {
            Cmdb.Dao.DiskPartition.Delete(model);
        }

        /// <summary>
        /// 実体を更新します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="update">更新情報</param>
        protected sealed override bool UpdateEntity(DiskPartition target, DiskPartition update)
        {
            // データベースからディスクパーティション情報を読み取る
            DiskPartition partition = Cmdb.Dao.DiskPartition.Read(target.Identifier);
            // Returns false with no write when the partition no longer exists.
            if (partition == null) return false;
            // Each field below changes only while the stored value still equals the target, so a
            // value changed elsewhere since the target was read is kept.
            bool result = false;

            // ディスク情報の拡張エレメントの設定（拡張エレメントはPPから上がってこない = リフレッシュで音う）
            if (IsSameExtendedParameters(partition, target))
                result = RefreshExtendedParameters(partition, update);

            // 名称の設定
            if (partition.Name == target.Name &&
                !IsEmpty(update.Name) &&
                partition.Name != update.Name)
            {
                // An empty update name is skipped, so it never clears a stored one.
                partition.Name = update.Name;
                result = true;
            }

            // 番号の設定
            if (partition.Number == target.Number &&
                partition.Number != update.Number)
            {
                // The number has no skip value and is copied whenever it differs.
                partition.Number = update.Number;
                result = true;
            }

            // 容量の設定
            if (partition.Size == target.Size &&
                update.Size != CmdbUtility.NotUpdate &&
                partition.Size != update.Size)
            {
                // An update Size equal to CmdbUtility.NotUpdate is skipped, so the stored size
                // stays.
                partition.Size = update.Size;
                result = true;
            }

            // ユーザ用容量の設定
            if (partition.Usage == target.Usage &&
                update.Usage != CmdbUtility.NotUpdate &&
                partition.Usage != update.Usage)
            {
                // Usage uses the same CmdbUtility.NotUpdate value to be left unchanged.
                partition.Usage = update.Usage;
                result = true;
            }

            // マウントポイントの設定
            if (partition.MountPoint == target.MountPoint &&
                !IsEmpty(update.MountPoint) &&
                partition.MountPoint != update.MountPoint)
            {
                // Empty mount points in the update are skipped.
                partition.MountPoint = update.MountPoint;
                result = true;
            }

            // デバイスファイル名の設定
            if (partition.DeviceFilePath == target.DeviceFilePath &&
                !IsEmpty(update.DeviceFilePath) &&
                partition.DeviceFilePath != update.DeviceFilePath)
            {
                partition.DeviceFilePath = update.DeviceFilePath;
                result = true;
            }

            // リモートホスト名の設定
            if (partition.RemoteHostName == target.RemoteHostName &&
                !IsEmpty(update.RemoteHostName) &&
                partition.RemoteHostName != update.RemoteHostName)
            {
                partition.RemoteHostName = update.RemoteHostName;
                result = true;
            }

            // ファイルシステムの設定
            if (partition.FileSystem == target.FileSystem &&
                partition.FileSystem != update.FileSystem)
            {
                // The file system has no skip value, so an update with a different one always
                // replaces it.
                partition.FileSystem = update.FileSystem;
                result = true;
            }

            // RDMが使えるかどうかの設定
            if (partition.RdmAvailable == target.RdmAvailable &&
                partition.RdmAvailable != update.RdmAvailable)
            {
                partition.RdmAvailable = update.RdmAvailable;
                result = true;
            }

            // LUNの状態の設定
            if (partition.LunStatus == target.LunStatus &&
                update.LunStatus != LunStatus.None &&
                partition.LunStatus != update.LunStatus)
            {
                // An update LunStatus of None is skipped and keeps the stored status.
                partition.LunStatus = update.LunStatus;
                result = true;
            }

            // 情報の種類の設定
            if (partition.Type == target.Type && partition.Type != update.Type)
            {
                // RDMへの更新の前に、ファイル→RDM候補→RDMの順で上がってくることがあり、その場合は無視する
                if (!IsOnlyPrimaryType(update.Type) || (IsRdmCandidate(partition) && IsRdm(update)))
                {
                    // The type changes when the update has bits outside
                    // CmdbUtility.PrimaryDiskTypes, or when the stored partition is an RDM
                    // candidate (Type None, not ISO) and the update has the Rdm flag. An update
                    // with only primary bits is otherwise ignored.
                    partition.Type = update.Type;
                    result = true;
                }
            }

            // データストアについての設定（拡張エレメントでは設定できないものがあるため。）
            if (IsDatastore(partition))
            {
                // 容量の設定
                if (partition.Capacity < 0)
                {
                    // IsDatastore sees the type as it stands after any change above. A negative
                    // capacity is replaced by the Cmdb default, while zero and positive values are
                    // kept.
                    partition.Capacity = Cmdb.DefaultDatastoreCapacity;
                    result = true;
                }

                // 論理パーティション上最大クラスタ数
                if (partition.DesiredMax < 0)
                {
                    partition.DesiredMax = Cmdb.DefaultDatastoreDesiredMax;
                    // A negative DesiredMax is replaced in the same way, and zero or positive
                    // values stay.
                    result = true;
                }
            }

            // 部分更新（ディスクボリューム情報用のアップデータかどうか?）
            if (!UpdateOnlyPartial)
            {
                // ISOファイル作成の可能状態設定
                if (partition.IsoAvailable == target.IsoAvailable &&
                    partition.IsoAvailable != update.IsoAvailable)
                {
                    // Reached only when UpdateOnlyPartial is false, which is this base's default.
                    partition.IsoAvailable = update.IsoAvailable;
                    result = true;
                }

                // VMディレクトリ作成の可能状態設定
                if (partition.VmAvailable == target.VmAvailable &&
                    partition.VmAvailable != update.VmAvailable)
                {
                    partition.VmAvailable = update.VmAvailable;
                    result = true;
                }
            }

            // DatacenterBelonged を削除
            if (partition.ExtendedParameters.ContainsKey("DatacenterBelonged"))
            {
                // Removing a DatacenterBelonged extended parameter counts as a change, so the
                // partition is written even if no other field differed.
                partition.ExtendedParameters.Remove("DatacenterBelonged");
                result = true;
            }

            // データベース上のデータも更新する
            if (result) Cmdb.Dao.DiskPartition.Update(partition);
            // One database write covers all the changes above, and it happens only if some field
            // changed.
            return result;
        }

        /// <summary>
        /// 部分更新かどうか
        /// </summary>
        virtual protected bool UpdateOnlyPartial
        {
            // Derived builders override this to return true and skip the two availability fields.
            get { return false; }
        }


        #region DiskPatitionStructureと
        /// <summary>
        /// 実体が存在するかどうか
        /// </summary>
        /// <param name="model">対象</param>
        protected sealed override bool ExistsEntity(DiskPartition model)
        {
            return (Cmdb.Dao.DiskPartition.Read(model.Identifier) != null);
        }

        /// <summary>
        /// 二つの構成情報が一致するかどうか
        /// </summary>
        /// <param name="m">第一の情報</param>
        /// <param name="s">第二の情報</param>
        public bool IsSame(DiskPartition m, DiskPartitionStructure s)
        {
            // The model is wrapped with the plain constructor, without the IsFaulty and FromVM
            // settings that DatastoreBuilder.ReadStructure adds.
            return IsSame(new DiskPartitionStructure(m), s);
        }

        /// <summary>
        /// 二つの構成情報が一致するかどうか
        /// </summary>
        /// <param name="s1">第一の情報</param>
        /// <param name="s2">第二の情報</param>
        public bool IsSame(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            // Obsolete or faulty structures never match, and types must agree per IsSameType.
            if (s1.IsObsolete || s2.IsObsolete) return false;
            if (s1.IsFaulty || s2.IsFaulty) return false;
            if (!IsSameType(s1, s2)) return false;
            if (s1.ManagerId != s2.ManagerId) return false;
            // Manager ids must be equal and not empty, so two structures with no manager id do not
            // match. Names then match when both are empty or when they are equal.
            if (string.IsNullOrEmpty(s1.ManagerId)) return false;

            // 名称による判定
            return IsEmpty(s1.Model.Name) && IsEmpty(s2.Model.Name) ?
                true : (s1.Model.Name == s2.Model.Name);
        }

        /// <summary>
        /// DISK情報がデータストアに属するかどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>データストアならTrue</returns>
        protected bool IsDatastore(DiskPartitionStructure s)
        {
            return IsDatastore(s.Model);
        }

        /// <summary>
        /// DISK情報がデータストアに属するかどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>データストアならTrue</returns>
        protected bool IsDatastore(DiskPartition m)
        {
            // True whenever the DataStore bit is set, whatever other bits are set with it.
            return (m.Type & DiskType.DataStore) == DiskType.DataStore;
        }

        /// <summary>
        /// DISK情報がRDMかどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>RDMならTrue</returns>
        protected bool IsRdm(DiskPartitionStructure s)
        {
            return IsRdm(s.Model);
        }

        /// <summary>
        /// DISK情報がRDMかどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>RDMならTrue</returns>
        protected bool IsRdm(DiskPartition m)
        {
            // Bit test as for DataStore; a partition can count as both a datastore and an RDM.
            return (m.Type & DiskType.Rdm) == DiskType.Rdm;
        }

        /// <summary>
        /// DISK情報がRawかどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>RawならTrue</returns>
        protected bool IsRaw(DiskPartitionStructure s)
        {
            return IsRaw(s.Model);
        }

        /// <summary>
        /// DISK情報がRawかどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>RawならTrue</returns>
        protected bool IsRaw(DiskPartition m)
        {
            return (m.Type & DiskType.Raw) == DiskType.Raw;
        }

        /// <summary>
        /// DISK情報がISOかどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>ISOならTrue</returns>
        protected bool IsIsoImage(DiskPartitionStructure s)
        {
            return IsIsoImage(s.Model);
        }

        /// <summary>
        /// DISK情報がISOかどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>ISOならTrue</returns>
        protected bool IsIsoImage(DiskPartition m)
        {
            // Judged by file system, not by the DiskType flags.
            return (m.FileSystem == FileSystemType.ISOFS);
        }

        /// <summary>
        /// DISK情報がRDM候補かどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>RDM候補ならTrue</returns>
        protected bool IsRdmCandidate(DiskPartitionStructure s)
        {
            return IsRdmCandidate(s.Model);
        }

        /// <summary>
        /// DISK情報がRDM候補かどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>RDM候補ならTrue</returns>
        protected bool IsRdmCandidate(DiskPartition m)
        {
            // A candidate has no type bits at all and is not an ISO image; any flag set rules it
            // out.
            return (m.Type == DiskType.None && !IsIsoImage(m));
        }

        /// <summary>
        /// DISK情報が物理情報かどうか
        /// </summary>
        /// <param name="s">ディスクパーティション構成情報</param>
        /// <returns>物理なら真</returns>
        protected bool IsPhysical(DiskPartitionStructure s)
        {
            return IsPhysical(s.Model);
        }

        /// <summary>
        /// DISK情報が物理情報かどうか
        /// </summary>
        /// <param name="m">ディスクパーティション情報</param>
        /// <returns>物理なら真</returns>
        protected bool IsPhysical(DiskPartition m)
        {
            // Physical means datastore, RDM or RDM candidate; a raw-only or ISO partition is not
            // physical.
            return IsDatastore(m) || IsRdm(m) || IsRdmCandidate(m);
        }

        /// <summary>
        /// データストアの情報を補いますす
        /// </summary>
        /// <param name="s">構成情報</param>
        protected void ComplementDatastore(DiskPartitionStructure s)
        {
            // Overwrites both values without a check, unlike UpdateEntity, which fills in only
            // negative ones.
            s.Model.Capacity = Cmdb.DefaultDatastoreCapacity;
            s.Model.DesiredMax = Cmdb.DefaultDatastoreDesiredMax;
        }

        /// <summary>
        /// RDMの情報を補います
        /// </summary>
        /// <param name="s">構成情報</param>
        protected void ComplementRdm(DiskPartitionStructure s)
        {
            // Adds the Rdm bit while keeping the existing bits, marks RDM as available and sets
            // the LUN status to Unused.
            s.Model.RdmAvailable = true;
            s.Model.Type |= DiskType.Rdm;
            s.Model.LunStatus = LunStatus.Unused;
        }

        /// <summary>
        /// 種類の判定条件が同様かどうか
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        /// <returns>一致する条件ならTrue</returns>
        protected bool IsSameType(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            // Types match when their primary bits agree; otherwise only an RDM paired with an RDM
            // candidate, in either order, still counts as the same type.
            if (!IsSamePrimaryType(s1.Model.Type, s2.Model.Type))
            {
                if (IsRdm(s1) && IsRdmCandidate(s2)) return true;
                else if (IsRdmCandidate(s1) && IsRdm(s2)) return true;
                else return false;
            }

            return true;
        }

        /// <summary>
        /// 主要な種類が同じかどうか
        /// </summary>
        /// <param name="t1">第一の種類</param>
        /// <param name="t2">第二の種類</param>
        /// <returns>同じならTrue</returns>
        protected bool IsSamePrimaryType(DiskType t1, DiskType t2)
        {
            // Only bits inside CmdbUtility.PrimaryDiskTypes are compared; all other bits are
            // ignored.
            return (t1 & CmdbUtility.PrimaryDiskTypes) == (t2 & CmdbUtility.PrimaryDiskTypes);
        }
        /// <summary>
        /// 種類が主要種別のみかどうか
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>主要種別ならTrue</returns>
        protected bool IsOnlyPrimaryType(DiskType type)
        {
            // True when no bit outside PrimaryDiskTypes is set, which includes a type of zero.
            return (type & ~CmdbUtility.PrimaryDiskTypes) == 0;
        }

        /// <summary>
        /// ディスクパーティション情報が不正な状態かどうかを判定する
        /// </summary>
        /// <param name="model">ディスクパーティション情報</param>
        /// <returns>
        /// trueならディスクパーティション情報が不正な状態
        /// falseならディスクパーティション情報が正当
        /// </returns>
        protected bool IsFaulty(DiskPartition model)
        {
            // A partition with no disk volume id is treated as faulty.
            return model.DiskVolumeId == Guid.Empty;
        }

        /// <summary>
        /// ディスク情報のユニーク値の比較をする
        /// </summary>
        /// <param name="s1">第一の情報</param>
        /// <param name="s2">第二の情報</param>
        /// <returns>一致するならTrue</returns>
        protected bool CompareUniqueId(DiskPartitionStructure s1, DiskPartitionStructure s2)
        {
            // A side whose id was never set has it filled from its disk volume when needed, and an
            // empty id on either side counts as a match. For example, s1 set to "A" against s2's
            // volume "B" gives false, and a missing volume gives true.
            if (s1.SetUniqueId)
            {
                if (IsEmpty(s1.UniqueId)) return true;
                if (!s2.SetUniqueId) ReadUniqueId(s2);
                if (IsEmpty(s2.UniqueId)) return true;
                return (s1.UniqueId == s2.UniqueId);
            }
            else if (s2.SetUniqueId)
            {
                if (IsEmpty(s2.UniqueId)) return true;
                // s1 is read here without checking it first, because in this branch it is known
                // not to be set.
                ReadUniqueId(s1);
                if (IsEmpty(s1.UniqueId)) return true;
                return (s1.UniqueId == s2.UniqueId);
            }
            else
            {
                // When neither side has a set id, nothing can be compared and the ids do not
                // reject the match.
                return true;
            }
        }

        /// <summary>
        /// ディスク情報のユニーク値を読む
        /// </summary>
        /// <param name="s">構成情報</param>
        private void ReadUniqueId(DiskPartitionStructure s)
        {
            // A missing volume id or a volume not found leaves UniqueId unchanged, so it still
            // counts as empty when the caller checks it.
            if (s.Model.DiskVolumeId == Guid.Empty) return;
            DiskVolume volume = Cmdb.Dao.DiskVolume.Read(s.Model.DiskVolumeId);
            if (volume == null) return;
            s.UniqueId = volume.UniqueId;
        }
        #endregion
    }
}
