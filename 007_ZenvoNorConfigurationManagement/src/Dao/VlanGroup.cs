/*
 * Deletes VLAN groups along with their relation rows, lists them by device VLAN or server group,
 * and links or unlinks them to a server group through GroupRelation rows. Delete clears relations
 * before the group row. Connect and Disconnect build one relation per listed group, keyed by the
 * server group identifier first and the VLAN group identifier second.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// The class and its lookup and link methods are marked obsolete in favour of Dao.Network, so
    /// callers get obsolete warnings on use.
    /// </summary>
    [System.Obsolete("Dao.Networkを使用してください")]
    public class VlanGroup : Element<Model.VlanGroup>
    {
        internal VlanGroup(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VlanGroupTableAdapters.TBL_VlanGroupTableAdapter>();
        }

        public override void Delete(Model.VlanGroup model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(() =>
            {
                // Relation rows in GroupRelation and DeviceVlanRelation tied to this group's
                // identifier are removed before base.Delete drops the group row.
                GroupRelation groupRelation = Session.GetDao<GroupRelation>();
                groupRelation.DeleteRelated(model.Identifier);

                DeviceVlanRelation deviceVlanRelation = Session.GetDao<DeviceVlanRelation>();
                deviceVlanRelation.DeleteRelated(model.Identifier);
            });
            base.Delete(model);
        }

        [System.Obsolete("Dao.Networkを使用してください")]
        public IEnumerable<Model.VlanGroup> Enumerate(Model.DeviceVlan model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The device VLAN model itself, not only its identifier, is passed to the adapter.
                return ((Adapter.VlanGroupTableAdapters.TBL_VlanGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        [System.Obsolete("Dao.Networkを使用してください")]
        public IEnumerable<Model.VlanGroup> Enumerate(Model.ServerGroup model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.VlanGroupTableAdapters.TBL_VlanGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        [System.Obsolete("Dao.Networkを使用してください")]
        public void Connect(Model.ServerGroup model, IEnumerable<Model.VlanGroup> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                GroupRelation dao = Session.GetDao<GroupRelation>();
                // An empty list creates no relation; each group adds one (server group, VLAN
                // group) relation.
                foreach (Model.VlanGroup group in list)
                {
                    Model.GroupRelation relation = new Model.GroupRelation(model.Identifier, group.Identifier);
                    dao.Create(relation);
                }
            });
        }

        [System.Obsolete("Dao.Networkを使用してください")]
        public void Disconnect(Model.ServerGroup model, IEnumerable<Model.VlanGroup> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
                GroupRelation dao = Session.GetDao<GroupRelation>();
                // Relations are rebuilt with the same key order as Connect, so each delete targets
                // the pair Connect created.
                foreach (Model.VlanGroup group in list)
                {
                    Model.GroupRelation relation = new Model.GroupRelation(model.Identifier, group.Identifier);
                    dao.Delete(relation);
                }
            });
        }
    }
}
