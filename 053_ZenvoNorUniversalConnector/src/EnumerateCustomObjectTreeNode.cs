/*
 * Lists managed custom objects as top-level tree nodes for a partition administrator. GetTopModels
 * reads every custom object through the custom object DAO and keeps only those whose status is
 * Managed, and CreateTALTANORNode turns each one into a node whose role flags are forced on.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateCustomObjectTreeNode : TALTANORNodeOperation
    {
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Partition_Admin; }
        }


        protected override List<object> GetTopModels(Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.CustomObject customObjectDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
            List<object> obj = new List<object>();
            // EnumerateByXML results are filtered here in code, so objects with any other status
            // never reach node creation.
            foreach (CustomObject o in customObjectDao.EnumerateByXML())
            {
                if (o.ManagedStatus == ManagedStatus.Managed)
                {
                    obj.Add(o);
                }
            }
            return obj;
        }
        protected override TALTANORNode CreateTALTANORNode(Transaction session, object model, TALTANORNode parentNode)
        {
            TALTANORNode node = new TALTANORNode();
            if (model is CustomObject)
            {
                CustomObject customObject = model as CustomObject;
                TALTANORNode.CreateCustomObjectNode(node, customObject);
            }
            else
            {
                node = new TALTANORNode();
            }
            // Both role flags are set for every node, including the blank fallback, so no role
            // check applies in this tree.
            node.IsRoleEffective = true;
            node.IsRoleTakeOver = true;
            return node;
        }
        protected override void DoPostProcessing(List<TALTANORNode> nodeList)
        {
        }
    }
}
