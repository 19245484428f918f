/*
 * Creates, updates, deletes and reads virtual tenant network settings together with their list of
 * virtual bridge definitions. Create writes the setting row before its bridges, and Delete removes
 * the bridges before the row. Update replaces the stored bridges only when IsModifyData finds that
 * the incoming list differs. Every bridge written through CreateVirtualBridgeDefinitions is first
 * stamped with the owning setting's identifier.
 */
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using VirtualTenantNetworkSettingTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.VirtualTenantNetworkSettingTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VirtualTenantNetworkSetting : Element<Model.VirtualTenantNetworkSetting>
    {
        internal VirtualTenantNetworkSetting(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<VirtualTenantNetworkSettingTableAdapters.TBL_VirtualTenantNetworkSettingTableAdapter>();
        }
        
        public override void Create(Model.VirtualTenantNetworkSetting model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // The setting row is written first so its identifier exists before bridges are stamped
            // with it.
            base.Create(model);

            ModifyModel(() =>
            {
                VirtualBridgeDefinition daoVbd = Session.GetDao<VirtualBridgeDefinition>();
                CreateVirtualBridgeDefinitions(daoVbd, model);
            });
        }

        public override void Update(Model.VirtualTenantNetworkSetting model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            ModifyModel(() =>
            {
                VirtualBridgeDefinition daoVbd = Session.GetDao<VirtualBridgeDefinition>();
                List<Model.VirtualBridgeDefinition> oldVirtualBridgeDefinitions = new List<Model.VirtualBridgeDefinition>(daoVbd.Enumerate(model));

                // This return leaves only the delegate, so base.Update below still writes the
                // setting row even when the bridges are unchanged.
                if (!IsModifyData(model, oldVirtualBridgeDefinitions))
                {
                    return;
                }

                if (oldVirtualBridgeDefinitions.Count > 0)
                {
                    // Deletion goes through oldVirtualBridgeDefinitions, the stored rows, so every
                    // stored bridge is removed before the incoming ones are created.
                    foreach (Model.VirtualBridgeDefinition oldVbd in oldVirtualBridgeDefinitions)
                    {
                        daoVbd.Delete(oldVbd);
                    }
                }

                CreateVirtualBridgeDefinitions(daoVbd, model);
            });
            base.Update(model);
        }
        
        public override void Delete(Model.VirtualTenantNetworkSetting model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Bridges are deleted from the incoming model's list, not from stored rows, and the
            // step is skipped when that list is empty.
            if (model.VirtualBridgeDefinitions.Count > 0)
            {
                ModifyModel(() =>
                {
                    VirtualBridgeDefinition daoVbd = Session.GetDao<VirtualBridgeDefinition>();
                    DeleteVirtualBridgeDefinitions(daoVbd, model);
                });
            }

            base.Delete(model);
        }

        public Model.VirtualTenantNetworkSetting Read(Model.Network model)
        {
            return ReadModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The setting is looked up by the network model passed straight to the adapter.
                return ((VirtualTenantNetworkSettingTableAdapters.TBL_VirtualTenantNetworkSettingTableAdapter)TableAdapter).Read(model);
            });
        }
        
        /// <summary>
        /// Sets VirtualTenantNetworkDefinitionId on each incoming bridge object before creating it,
        /// so the caller's objects are changed in place.
        /// </summary>
        private void CreateVirtualBridgeDefinitions(VirtualBridgeDefinition dao, Model.VirtualTenantNetworkSetting model)
        {
            foreach (Model.VirtualBridgeDefinition vbd in model.VirtualBridgeDefinitions)
            {
                vbd.VirtualTenantNetworkDefinitionId = model.Identifier;
                dao.Create(vbd);
            }
        }

        private void DeleteVirtualBridgeDefinitions(VirtualBridgeDefinition dao, Model.VirtualTenantNetworkSetting model)
        {
            foreach (Model.VirtualBridgeDefinition vbd in model.VirtualBridgeDefinitions)
            {
                dao.Delete(vbd);
            }
        }

        /// <summary>
        /// Returns true when the incoming and stored bridge counts differ, or when some incoming
        /// bridge has no stored bridge with the same Name, MappingMode and VlanId; other fields are
        /// not compared. For example, stored (a, M, 10) and incoming (a, M, 20) have equal counts
        /// but different VlanIds, so the result is true.
        /// </summary>
        private bool IsModifyData(Model.VirtualTenantNetworkSetting model, List<Model.VirtualBridgeDefinition> remainBridgeList)
        {
            // 変更後の件数が変更されていれば更新
            if (model.VirtualBridgeDefinitions.Count != remainBridgeList.Count)
            {
                return true;
            }

            // 変更されているvbrを洗い出す
            foreach (var vbr in model.VirtualBridgeDefinitions)
            {
                // 結果としてtrueになる条件、すべて１致するものがなかった場合
                if (!remainBridgeList.Exists(remainVbr => remainVbr.Name == vbr.Name && remainVbr.MappingMode == vbr.MappingMode && remainVbr.VlanId == vbr.VlanId))
                {
                    return true;
                }
            }
          
            return false;
        }

    }
}
