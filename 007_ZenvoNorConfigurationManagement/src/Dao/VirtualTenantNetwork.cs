/*
 * Deletes virtual tenant networks together with their dependants, links and unlinks them to
 * managers, and lists those of a manager. Delete first clears manager relations, logical device
 * info and network devices found by the network's identifier inside ModifyModel. Only then does it
 * remove the network row through the base class. Connect and Disconnect both build a
 * ManagerRelation keyed by the manager and network identifiers, so a link made by one is found by
 * the other.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VirtualTenantNetwork : Element<Model.VirtualTenantNetwork>
    {
        internal VirtualTenantNetwork(Transaction session): base(session) 
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkTableAdapters.TBL_VirtualTenantNetworkTableAdapter>();
        }

        public override void Delete(Model.VirtualTenantNetwork model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(() =>
            {
                ManagerRelation managerRelation = Session.GetDao<ManagerRelation>();
                // Manager links are removed by the network identifier alone, whatever manager is
                // on the other side.
                managerRelation.DeleteRelated(model.Identifier);

                LogicalDeviceInfo logicalDeviceInfo = Session.GetDao<LogicalDeviceInfo>();

                // Each logical device info whose parent is this network is deleted one by one
                // through its own DAO's Delete.
                foreach (Model.LogicalDeviceInfo ldi in logicalDeviceInfo.EnumerateByParentId(model.Identifier))
                {
                    // ポート、論理インターフェース、デバイス情報を削除
                    logicalDeviceInfo.Delete(ldi);
                }

                // ネットワークデバイスの削除
                NetworkDevice networkDevice = Session.GetDao<NetworkDevice>();
                foreach (Model.NetworkDevice ndvc in networkDevice.EnumerateByParentId(model.Identifier))
                {
                    networkDevice.Delete(ndvc);
                }
            });
            // The base Delete runs after ModifyModel returns, so the network row goes only once
            // its dependants are removed.
            base.Delete(model);
        }

        /// <summary>
        /// Manager、仮想ネットワーク間の関連付けを作成する。
        /// </summary>
        /// <param name="manager">関連先</param>
        /// <param name="vtn">関連の元</param>
        public void Connect(Model.Manager manager, Model.VirtualTenantNetwork vtn)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), manager, "manager");
                Utility.ThrowNullException(Utility.GetMethodName(), vtn, "vtn");
                ManagerRelation dao = Session.GetDao<ManagerRelation>();

                // The relation key puts the manager identifier first and the network identifier
                // second.
                Model.ManagerRelation model = new Model.ManagerRelation(manager.Identifier, vtn.Identifier);
                dao.Create(model);
            });
        }

        /// <summary>
        /// Manager、仮想ネットワーク間の関連を削除する。
        /// </summary>
        /// <param name="manager">関連先</param>
        /// <param name="vtn">関連の元</param>
        public void Disconnect(Model.Manager manager, Model.VirtualTenantNetwork vtn)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), manager, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), vtn, "list");
                ManagerRelation dao = Session.GetDao<ManagerRelation>();

                // Built in the same order as in Connect so that the delete matches the created
                // relation.
                Model.ManagerRelation model = new Model.ManagerRelation(manager.Identifier, vtn.Identifier);
                dao.Delete(model);
            });
        }

        public IEnumerable<Model.VirtualTenantNetwork> Enumerate(Model.Manager model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((Adapter.VirtualTenantNetworkTableAdapters.TBL_VirtualTenantNetworkTableAdapter)TableAdapter).Enumerate(model);
            });
        }
    }
}
