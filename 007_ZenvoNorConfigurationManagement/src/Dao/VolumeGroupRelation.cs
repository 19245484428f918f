/*
 * Wraps the volume group relation table adapter with bulk deletes for one identifier, a pair
 * delete through the adapter's DeleteWithReverse, and lookups by volume group or target
 * identifier. Each runs inside the base class's ModifyModel or EnumerateModel.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VolumeGroupRelation : Relation<Model.VolumeGroupRelation>
    {
        internal VolumeGroupRelation(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter>();
        }

        public void DeleteRelated(Guid elementId)
        {
            // Both deletes run in one ModifyModel call, clearing rows whose volume group column
            // equals elementId and then rows whose target column equals it.
            ModifyModel(() =>
            {
                ((Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter)TableAdapter).DeleteByVolumeGroupId(elementId);
                ((Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }

        public void DeleteWithReverse(Model.VolumeGroupRelation model)
        {
            // The whole relation model goes to the adapter, which picks the rows to remove.
            ModifyModel(() =>
            {
                ((Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter)TableAdapter).DeleteWithReverse(model);
            });
        }

        [System.Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public IEnumerable<Model.VolumeGroupRelation> EnumerateByVolumeGroupId(Guid volumeGroupId)
        {
            return EnumerateModel(() =>
            {
                return ((Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter)TableAdapter).EnumerateByVolumeGroupId(volumeGroupId);
            });
        }
        
        public IEnumerable<Model.VolumeGroupRelation> EnumerateByTargetId(Guid targetId)
        {
            // Lists the relations whose target is targetId.
            return EnumerateModel(() =>
            {
                return ((Adapter.VolumeGroupRelationTableAdapters.TBL_VolumeGroupRelationTableAdapter)TableAdapter).EnumerateByTargetId(targetId);
            });
        }
    }
}
