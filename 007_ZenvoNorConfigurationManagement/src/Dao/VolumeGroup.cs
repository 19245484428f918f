/*
 * Manages volume groups: deletion with their relation rows, lookups by disk volume or by related
 * volume group, links from one group to others, and totals over the group's disk volumes. Links
 * are VolumeGroupRelation rows keyed by the owning group's identifier and the target group's
 * identifier. Connect writes one row per target and Disconnect removes them through
 * DeleteWithReverse. Delete clears the group's relations before removing its row.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VolumeGroup : Element<Model.VolumeGroup>
    {
        internal VolumeGroup(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupTableAdapters.TBL_VolumeGroupTableAdapter>();
        }

        public override void Delete(Model.VolumeGroup model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(() =>
            {
                VolumeGroupRelation relation = Session.GetDao<VolumeGroupRelation>();
                // DeleteRelated clears relations by both the volume group column and the target
                // column for this identifier.
                relation.DeleteRelated(model.Identifier);
            });
            base.Delete(model);
        }

        public IEnumerable<Model.VolumeGroup> Enumerate(Model.DiskVolume model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.VolumeGroupTableAdapters.TBL_VolumeGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// Lists the groups the adapter relates to the given volume group; the argument is passed
        /// to the adapter as a whole model.
        /// </summary>
        public IEnumerable<Model.VolumeGroup> Enumerate(Model.VolumeGroup model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.VolumeGroupTableAdapters.TBL_VolumeGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        public void Connect(Model.VolumeGroup model, IEnumerable<Model.VolumeGroup> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                VolumeGroupRelation dao = Session.GetDao<VolumeGroupRelation>();
                foreach (Model.VolumeGroup group in list)
                {
                    // Each relation stores model as the owner and the listed group as the target;
                    // an empty list writes nothing.
                    Model.VolumeGroupRelation relation = new Model.VolumeGroupRelation(model.Identifier, group.Identifier);
                    dao.Create(relation);
                }
            });
        }

        public void Disconnect(Model.VolumeGroup model, IEnumerable<Model.VolumeGroup> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                VolumeGroupRelation dao = Session.GetDao<VolumeGroupRelation>();
                foreach (Model.VolumeGroup group in list)
                {
                    Model.VolumeGroupRelation relation = new Model.VolumeGroupRelation(model.Identifier, group.Identifier);
                    // Removal goes through DeleteWithReverse rather than a plain Delete, while
                    // Connect creates only the (model, group) ordering.
                    dao.DeleteWithReverse(relation);
                }
            });
        }

        [System.Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public int GetTotalSize(Model.VolumeGroup model)
        {
            // Adds up Size over the disk volumes DiskVolume enumerates for this group; with none
            // it returns 0, and volumes of 100 and 250 give 350.
            return GetType(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                int result = 0;
                DiskVolume daoDiskVolume = Session.GetDao<DiskVolume>();
                IEnumerable<Model.DiskVolume> dvList = daoDiskVolume.Enumerate(model);
                foreach (Model.DiskVolume dv in dvList)
                {
                    result += dv.Size;
                }
                return result;
            });
        }

        public int GetTotalUsage(Model.VolumeGroup model)
        {
            // Same sum as GetTotalSize but over Usage; for example, usages of 40 and 60 give 100.
            return GetType(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                int result = 0;
                DiskVolume daoDiskVolume = Session.GetDao<DiskVolume>();
                IEnumerable<Model.DiskVolume> dvList = daoDiskVolume.Enumerate(model);
                foreach (Model.DiskVolume dv in dvList)
                {
                    result += dv.Usage;
                }
                return result;
            });
        }
    }
}
