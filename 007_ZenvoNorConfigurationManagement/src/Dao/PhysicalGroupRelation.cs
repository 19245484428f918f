/*
 * Stores links between physical groups and other elements through the TBL_PhysicalGroupRelation
 * adapter on top of the Relation base. Its two delete methods run inside ModifyModel and differ in
 * how many rows they target.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 物理グループの関係を表す機能を提供します。
    /// </summary>
    public class PhysicalGroupRelation : Relation<ZenvoNor.Model.PhysicalGroupRelation>
    {
        /// <summary>
        /// 物理グループの関係のインスタンスを初期化します。
        /// </summary>
        /// <param name="session"></param>
        internal PhysicalGroupRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_PhysicalGroupRelationTableAdapter>();
        }


        /// <summary>
        /// 反対の関係も含めて削除します。
        /// </summary>
        /// <param name="model"></param>
        public void DeleteWithReverse(ZenvoNor.Model.PhysicalGroupRelation model)
        {
            // Removes the model's pair in both orientations, so Connect rows stored one way can be
            // dropped from either side.
            this.ModifyModel(delegate()
            {
                ((TBL_PhysicalGroupRelationTableAdapter)TableAdapter).DeleteWithReverse(model);
            });
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="elementId"></param>
        public void DeleteRelated(Guid elementId)
        {
            // Clears rows where elementId is the physical group id and rows where it is the target
            // id; PhysicalGroup.Delete relies on this.
            this.ModifyModel(delegate()
            {
                ((TBL_PhysicalGroupRelationTableAdapter)TableAdapter).DeleteByPhysicalGroupId(elementId);
                ((TBL_PhysicalGroupRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
    }
}
