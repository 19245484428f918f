/*
 * Stores, updates and compares datastore file records held beneath a disk partition. UpdateEntity
 * reads the stored file again and copies each field from the update only while the stored value
 * still equals the target the caller holds, then writes once if anything changed. For updates,
 * files are matched by type and name.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    internal sealed class DatastoreFileBuilder :
        StructureBuilderBase<DatastoreFile, DatastoreFileStructure, DiskPartition>
    {
        /// <summary>
        /// 実体を生成します
        /// </summary>
        /// <param name="model">データストアファイル情報</param>
        protected sealed override void CreateEntity(DatastoreFile model)
        {
            Cmdb.Dao.DatastoreFile.Create(model);
        }

        /// <summary>
        /// 実体を削除します
        /// </summary>
        /// <param name="model">データストアファイル情報</param>
        protected sealed override void DeleteEntity(DatastoreFile model)
        {
            Cmdb.Dao.DatastoreFile.Delete(model);
        }

        /// <summary>
        /// 実体を更新します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="update">更新情報</param>
        protected sealed override bool UpdateEntity(DatastoreFile target, DatastoreFile update)
        {
            // 記憶域からデータストアファイル情報を読み出す
            DatastoreFile file = Cmdb.Dao.DatastoreFile.Read(target.Identifier);
            // Returns false with no write when the file record no longer exists.
            if (file == null) return false;
            // Each field below is overwritten only while the stored value still equals the target,
            // so a change made elsewhere since the target was read is kept.
            bool result = false;

            // ファイル情報の拡張エレメントの設定（拡張エレメントはPPから上がってこない = リフレッシュで音う）
            if (IsSameExtendedParameters(file, target))
                result = RefreshExtendedParameters(file, update);

            // 名称の設定
            if (file.RelatedName == target.RelatedName &&
                !IsEmpty(update.RelatedName) &&
                file.RelatedName != update.RelatedName)
            {
                // An empty related name in the update is skipped, so it never clears the stored
                // one.
                file.RelatedName = update.RelatedName;
                result = true;
            }

            // サイズの設定
            if (file.Size == target.Size &&
                file.Size != update.Size)
            {
                // Unlike the name, size and the fields after it have no empty check: with stored
                // 100, target 100 and update 0 the size becomes 0.
                file.Size = update.Size;
                result = true;
            }

            // 実使用サイズの設定
            if (file.ActualSize == target.ActualSize &&
                file.ActualSize != update.ActualSize)
            {
                file.ActualSize = update.ActualSize;
                result = true;
            }

            // 作成日時の設定
            if (file.CreationTime == target.CreationTime &&
                file.CreationTime != update.CreationTime)
            {
                // Times are compared by equality only, so an update carrying a different time
                // replaces the stored one whether it is earlier or later.
                file.CreationTime = update.CreationTime;
                result = true;
            }

            // 最終参照日時の設定
            if (file.LastAccessTime == target.LastAccessTime &&
                file.LastAccessTime != update.LastAccessTime)
            {
                file.LastAccessTime = update.LastAccessTime;
                result = true;
            }

            // 最終更新時間
            if (file.LastUpdateTime == target.LastUpdateTime &&
                file.LastUpdateTime != update.LastUpdateTime)
            {
                file.LastUpdateTime = update.LastUpdateTime;
                result = true;
            }

            // スナップショットかどうか
            if (file.SnapshotFlag == target.SnapshotFlag &&
                file.SnapshotFlag != update.SnapshotFlag)
            {
                // The snapshot flag follows the same rule and can be switched either way.
                file.SnapshotFlag = update.SnapshotFlag;
                result = true;
            }

            // 記憶域も更新する
            if (result) Cmdb.Dao.DatastoreFile.Update(file);
            // The file is written only when at least one field changed, and that flag is returned.
            return result;
        }

        /// <summary>
        /// 実体が存在するかどうか
        /// </summary>
        /// <param name="model">対象</param>
        protected sealed override bool ExistsEntity(DatastoreFile model)
        {
            return (Cmdb.Dao.DatastoreFile.Read(model.Identifier) != null);
        }

        /// <summary>
        /// データベースを検索して構成情報を生成します
        /// </summary>
        /// <param name="model">データストアファイル情報</param>
        public sealed override DatastoreFileStructure ReadStructure(DatastoreFile model)
        {
            // A null model gives a null structure.
            if (model == null) return null;
            return new DatastoreFileStructure(model);
        }

        /// <summary>
        /// 上位の構成情報を設定します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void ConnectToUpper(DatastoreFileStructure target, DiskPartition upper)
        {
            Cmdb.Dao.Connect(target.Model, upper);
        }

        /// <summary>
        /// 配下の構成情報を切り離します
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="upper">上位の構成情報</param>
        protected sealed override void DisconnectFromUpper(DatastoreFileStructure target, DiskPartition upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }

        /// <summary>
        /// 更新上の同一性を判定する情報かどうか
        /// </summary>
        /// <param name="s1">第一の構成情報</param>
        /// <param name="s2">第二の構成情報</param>
        public sealed override bool IsSameForUpdate(DatastoreFileStructure s1, DatastoreFileStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");
            // Type and Name must both be equal; two files of the same type whose names are both
            // empty strings count as the same.
            return ((s1.Model.Type == s2.Model.Type) && (s1.Model.Name == s2.Model.Name));
        }
    }
}
