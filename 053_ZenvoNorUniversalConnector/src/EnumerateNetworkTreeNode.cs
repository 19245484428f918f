/*
 * Builds a two-level network device tree for a partition administrator: group nodes keyed by
 * NodeType values, and under each one the managed devices of that group. GetTopModels sorts every
 * device into a per-type dictionary that EnumerateUnderModel later reads, so it has to run first;
 * until it does, child lookups return nothing. Every node gets both role flags without a role
 * check, and post-processing sorts each node's children.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateNetworkTreeNode : TALTANORNodeOperation
    {
        /// <summary>
        /// Rebuilt on each GetTopModels call; the keys present decide which group nodes can appear.
        /// </summary>
        private Dictionary<NodeType, List<NetworkDevice>> networkDeviceList;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Partition_Admin; }
        }

        public EnumerateNetworkTreeNode()
        {
        }

        protected override List<object> GetTopModels(Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice nwDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

            networkDeviceList = new Dictionary<NodeType, List<NetworkDevice>>();

            networkDeviceList.Add(NodeType.NetworkDeviceGroupSwitch, new List<NetworkDevice>());
            networkDeviceList.Add(NodeType.NetworkDeviceGroupServerAppliance, new List<NetworkDevice>());

            // Venusのみ表示
            if (HasHwLicense(HardwareLicense.Sigma)) networkDeviceList.Add(NodeType.NetworkDeviceGroupSigmaApplication, new List<NetworkDevice>());

            foreach (NetworkDevice c in nwDao.Enumerate())
            {
                NodeType nt = NodeType.Unknown;
                // ネットワーク機器のタイプで分類して、そのタイプ別のリストに格納する
                if (c.Type == NetworkDeviceType.Switch || c.Type == NetworkDeviceType.ServerAppliance || c.Type == NetworkDeviceType.LoadBalancer)
                {
                    // Load balancers and server appliances share the Switch group with switches,
                    // while firewalls alone go to the ServerAppliance group.
                    nt = NodeType.NetworkDeviceGroupSwitch;
                }
                else if (c.Type == NetworkDeviceType.Firewall)
                {
                    nt = NodeType.NetworkDeviceGroupServerAppliance;
                }
                else
                {
                    // Other device types are dropped and appear nowhere in this tree.
                    continue;
                }

                // No device is sorted into the Sigma group here, so that group stays empty when
                // present.
                if (networkDeviceList.ContainsKey(nt))
                    networkDeviceList[nt].Add(c);
            }

            List<object> obj = new List<object>();
            // Top models are boxed NodeType values rather than device objects, which is why the
            // other overrides test whether the model is a NodeType.
            foreach (NodeType nt in networkDeviceList.Keys)
            {
                if (networkDeviceList[nt] != null)
                {
                    // 機器が空のグループはスルー
                    if (nt == NodeType.NetworkDeviceGroupSwitch && networkDeviceList[nt].Count == 0) continue;
                    if (nt == NodeType.NetworkDeviceGroupServerAppliance && networkDeviceList[nt].Count == 0) continue;
                    // The Sigma group is not checked for emptiness, so it is listed whenever the
                    // license check passed; the Switch and ServerAppliance groups need at least
                    // one device, counted before the managed filter.
                    obj.Add(nt);
                }
            }
            return obj;
        }

        protected override List<object> EnumerateUnderModel(Transaction session, object model)
        {
            List<object> obj = new List<object>();
            if (model is NodeType)
            {
                NodeType nt = (NodeType)model;
                // If this runs before GetTopModels, the dictionary is still null and no children
                // are listed.
                if (networkDeviceList == null) return obj;

                if (!networkDeviceList.ContainsKey(nt) || networkDeviceList[nt] == null) return obj;

                foreach (NetworkDevice c in networkDeviceList[nt])
                {
                    // Unmanaged devices are skipped here, so a group holding only unmanaged
                    // devices is shown but has no children.
                    if (c.ManagedStatus == ManagedStatus.Managed)
                    {
                        obj.Add(c);
                    }
                }
                return obj;
            }
            return new List<object>();
        }

        protected override TALTANORNode CreateTALTANORNode(Transaction session, object model, TALTANORNode parentNode)
        {
            TALTANORNode node = new TALTANORNode();
            if (model is NodeType)
            {
                // networkDeviceGroup
                NodeType nt = (NodeType)model;
                // Each group type maps to a fixed resource id, and any other type gets Guid.Empty.
                Guid resourceID = Guid.Empty;

                switch (nt)
                {
                    case NodeType.NetworkDeviceGroupSwitch:
                        resourceID = new Guid("{F796FA6B-8F75-415b-A920-97BA4EBF5B55}");
                        break;
                    case NodeType.NetworkDeviceGroupServerAppliance:
                        resourceID = new Guid("{351E73E7-2392-4f18-88C5-F7BB3E12EE18}");
                        break;
                    case NodeType.NetworkDeviceGroupSigmaApplication:
                        resourceID = new Guid("{5AE4422B-2F2A-e211-A28E-0027104445D8}");
                        break;
                    default:
                        resourceID = Guid.Empty;
                        break;
                }

                node = new TALTANORNode(resourceID, nt.ToString(), Guid.Empty, nt);
                // networkDeviceGroup配下の各ネットワーク機器
            }
            else if (model is NetworkDevice)
            {
                NetworkDevice networkDevice = model as NetworkDevice;
                TALTANORNode.CreateNetworkDeviceNode(node, networkDevice, parentNode);
            }
            else
            {
                node = new TALTANORNode();
            }
            node.IsRoleEffective = true;
            node.IsRoleTakeOver = true;
            return node;
        }

        protected override void DoPostProcessing(List<TALTANORNode> nodeList)
        {
            foreach (TALTANORNode node in nodeList)
            {
                // Each node in nodeList has its ChildNodes sorted by SortTALTANORNode.
                TALTANORNode.SortTALTANORNode(node.ChildNodes);
            }
        }

        private bool HasHwLicense(HardwareLicense license)
        {
            // The license is read through a separate transaction from Cmdb.Default, not the
            // session passed to GetTopModels, and that transaction is disposed on return.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.License licenseDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.License>();
                ZenvoNor.Model.License licenseModel = licenseDao.GetTotalLicense();
                // True when at least one unit of the license is managed; a managed count of 0
                // keeps the Sigma group out of the tree.
                return licenseModel.GetManaged(license) > 0;
            }
        }
    }
}
