/*
 * Manages rows that link disk partitions to targets, through the typed table adapter taken from
 * the session at construction. Every method casts that adapter to its concrete type to reach its
 * custom queries. Writes go through the base ModifyModel and reads through EnumerateModel. Deletes
 * can remove links by either side of the relation or together with the reverse link.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement.Adapter;
    using ZenvoNor.Model;
    using DiskPartitionRelationTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.DiskPartitionRelationTableAdapters;
    public class DiskPartitionRelation : Relation<ZenvoNor.Model.DiskPartitionRelation>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">セッション情報</param>
        internal DiskPartitionRelation(Transaction session)
            : base(session)
        {
            // The adapter is fetched from the same session passed to the base class, so its
            // queries share that Transaction.
            this.TableAdapter = session.GetAdapter<DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter>();
        }
        /// <summary>
        /// 関連の一括削除
        /// </summary>
        /// <param name="elementId">ディスクパーティションID</param>
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes run inside one ModifyModel call. They remove rows where the ID is the
            // partition side and also rows where it is the target side, so links in either
            // direction are cleared.
            ModifyModel(() =>
            {
                ((DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter)this.TableAdapter).DeleteByDiskPartitionId(elementId);
                ((DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter)this.TableAdapter).DeleteByTargetId(elementId);
            });
        }
        /// <summary>
        /// 逆関連も含めて削除する
        /// </summary>
        /// <param name="model">関連</param>
        public void DeleteWithReverse(ZenvoNor.Model.DiskPartitionRelation model)
        {
            // Removing the reverse link is left to the adapter's DeleteWithReverse, given the
            // whole relation model.
            ModifyModel(() =>
            {
                ((DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter)this.TableAdapter).DeleteWithReverse(model);
            });
        }
        /// <summary>
        /// DiskPartitionIdで関連を列挙する
        /// </summary>
        /// <param name="diskPartitionId">ディスクパーティションID</param>
        /// <returns>関連のコレクション</returns>
        public IEnumerable<ZenvoNor.Model.DiskPartitionRelation> EnumerateByDiskPartitionId(Guid diskPartitionId)
        {
            // Matches only the partition side of the relation. Rows where this ID appears as
            // TargetId are not returned.
            return EnumerateModel(() =>
            {
                return ((DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter)this.TableAdapter).EnumerateByDiskPartitionId(diskPartitionId);
            });
        }
        /// <summary>
        /// TargetIdで関連を列挙する
        /// </summary>
        /// <param name="targetId">ターゲットID</param>
        /// <returns>関連のコレクション</returns>
        public IEnumerable<ZenvoNor.Model.DiskPartitionRelation> EnumerateByTargetId(Guid targetId)
        {
            // Matches only the target side, the counterpart of the partition-side lookup above.
            return EnumerateModel(() =>
            {
                return ((DiskPartitionRelationTableAdapters.TBL_DiskPartitionRelationTableAdapter)this.TableAdapter).EnumerateByTargetId(targetId);
            });
        }
    }
}
