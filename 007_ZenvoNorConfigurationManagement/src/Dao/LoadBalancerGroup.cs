/*
 * Data access for load balancer groups: deleting them, listing them by server group, network
 * device or server definition, and linking or unlinking them to server groups and network devices.
 * Links are kept as GroupRelation and NetworkDeviceRelation rows. Connect creates one such row per
 * list element and Disconnect removes one per list element, each through a DAO fetched from the
 * same session. Delete clears those relation rows and the group's own LoadBalancerGroupRelation
 * rows before the base Delete removes the element, so no relation is left naming a removed group.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.LoadBalancerGroupTableAdapters;
using ZenvoNor.Model;
using LoadBalancerGroupModel = ZenvoNor.Model.LoadBalancerGroup;
using ServerGroupModel = ZenvoNor.Model.ServerGroup;
using NetworkDeviceModel = ZenvoNor.Model.NetworkDevice;
using ServerDefinitionModel = ZenvoNor.Model.ServerDefinition;
using GroupRelationModel = ZenvoNor.Model.GroupRelation;
using NetworkDeviceRelationModel = ZenvoNor.Model.NetworkDeviceRelation;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LoadBalancerGroup : Element<LoadBalancerGroupModel>
    {
        internal LoadBalancerGroup(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_LoadBalancerGroupTableAdapter>();
        }


        /// <summary>
        /// A null model is rejected up front because model.Identifier is read by every relation
        /// cleanup below.
        /// </summary>
        public override void Delete(LoadBalancerGroupModel model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            ModifyModel(() =>
            {
                GroupRelation dao = Session.GetDao<GroupRelation>();
                dao.DeleteRelated(model.Identifier);

                NetworkDeviceRelation dao2 = Session.GetDao<NetworkDeviceRelation>();
                dao2.DeleteRelated(model.Identifier);

                LoadBalancerGroupRelation dao3 = Session.GetDao<LoadBalancerGroupRelation>();
                dao3.DeleteRelated(model.Identifier);
            });

            // The element itself is removed only after every relation row naming it has been
            // deleted.
            base.Delete(model);
        }

        /// <summary>
        /// Obtains a list of LoadBalancer groups belonging to the Server group. 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<LoadBalancerGroupModel> Enumerate(ServerGroupModel model)
        {
            // The adapter query runs inside EnumerateModel, and a null server group is rejected
            // before the adapter is called.
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_LoadBalancerGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// Obtains a list of LoadBalancer groups belonging to the 
        /// network device.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<LoadBalancerGroupModel> Enumerate(NetworkDeviceModel model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_LoadBalancerGroupTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// Associate the LoadBalancer group with server group.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(ServerGroupModel model, IEnumerable<LoadBalancerGroupModel> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                GroupRelation dao = Session.GetDao<GroupRelation>();
                // The GroupRelation DAO is taken once from the session and reused for every
                // element. An empty list creates nothing, and an element listed twice leads to two
                // Create calls for the same pair.
                foreach (LoadBalancerGroupModel element in list)
                {
                    // Each row stores the server group identifier first and the load balancer
                    // group identifier second; the extra 0 and false are passed as they stand.
                    GroupRelationModel relation = new GroupRelationModel(model.Identifier, element.Identifier, 0, false);
                    dao.Create(relation);
                }
            });
        }

        /// <summary>
        /// Cancels the LoadBalancer group be associated with the server group.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(ServerGroupModel model, IEnumerable<LoadBalancerGroupModel> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                GroupRelation dao = Session.GetDao<GroupRelation>();
                foreach (LoadBalancerGroupModel element in list)
                {
                    // The pair is built in the same order as in Connect but with the
                    // two-identifier constructor, without the 0 and false that Connect supplies.
                    GroupRelationModel relation = new GroupRelationModel(model.Identifier, element.Identifier);
                    dao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// Associate LoadBalancer group and network device.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Connect(NetworkDeviceModel model, IEnumerable<LoadBalancerGroupModel> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Pre-condition check
                // (this version's LoadBalancer, which the providers write and the shell and the console read, besides Lb)
                if (model.Type != NetworkDeviceType.Lb && model.Type != NetworkDeviceType.LoadBalancer)
                {
                    // Any other device type throws before a single relation is created, so a wrong
                    // device type never leaves the list partly linked.
                    throw Utility.NewInvalidException(Utility.GetMethodName(), Resource.IDM_INVALID_MODELTYPE, model.Identifier, model.Type, NetworkDeviceType.Lb);
                }

                NetworkDeviceRelation dao = Session.GetDao<NetworkDeviceRelation>();
                foreach (LoadBalancerGroupModel element in list)
                {
                    // Each row pairs the network device identifier with one load balancer group
                    // identifier, in the same order that Disconnect rebuilds.
                    NetworkDeviceRelationModel relation = new NetworkDeviceRelationModel(model.Identifier, element.Identifier);
                    dao.Create(relation);
                }
            });
        }

        /// <summary>
        /// Cancels the LoadBalancer group be associated with the network device.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Disconnect(NetworkDeviceModel model, IEnumerable<LoadBalancerGroupModel> list)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                // Unlike Connect, this makes no device type check, so pairs are removed for a
                // device of any type.
                NetworkDeviceRelation dao = Session.GetDao<NetworkDeviceRelation>();
                foreach (LoadBalancerGroupModel element in list)
                {
                    NetworkDeviceRelationModel relation = new NetworkDeviceRelationModel(model.Identifier, element.Identifier);
                    dao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// Obtain a list of Load Balancing group belonging to the Server definition
        /// </summary>
        /// <param name="model">Server definition</param>
        /// <returns>List of Load Balancing Group</returns>
        public IEnumerable<LoadBalancerGroupModel> Enumerate(ServerDefinitionModel model)
        { 
            return EnumerateModel(() => 
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Follows the same pattern as the other Enumerate overloads, with the null check
                // run inside the EnumerateModel delegate.
                return ((TBL_LoadBalancerGroupTableAdapter)TableAdapter).Enumerate(model); 
            } );
         
        }

    }
}
