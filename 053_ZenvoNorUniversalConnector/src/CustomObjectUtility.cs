/*
 * Fills a RelationSetting from one model element according to its ElementType, and looks up a
 * custom object's or custom object node's name by scanning every custom object from the
 * data-access layer. SetTargetData writes into the caller's setting through a ref parameter and
 * checks whether an identifier was set only after the switch. GetCustomObjectName tests each
 * top-level object and then passes that object's node tree to the recursive
 * GetCustomObjectNodeName, which searches depth-first. Both methods stop at the first non-empty
 * name they find.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using CustomObject = ZenvoNor.Model.CustomObject;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>Utility class of custom object operating.</para>
    /// </summary>
    internal class CustomObjectUtility
    {
        /// <summary>
        /// <para>Set the connection target information.</para>
        /// </summary>
        /// <param name="target">Connection target.</param>
        /// <param name="type">Connection target type.</param>
        /// <param name="setting">Relation setting.</param>
        /// <exception cref="System.NotSupportedException">The connection target is not supported.</exception>
        internal static void SetTargetData(object target, ElementType type, ref RelationSetting setting)
        {
            // Each case casts target to the model type that matches type. When the cast yields
            // null, the case breaks without writing anything, so the setting keeps the values the
            // caller passed in.
            switch (type)
            {
                case ElementType.Machine:
                    var acPower = target as Model.Machine;
                    if (acPower == null) break;

                    setting.Identifier = acPower.Identifier;
                    setting.RelationName = acPower.Name;
                    // The AC module flag is tested first, so a Type carrying both module flags
                    // becomes AcpowerModule. A Type with neither flag becomes AcpowerSwitch.
                    setting.RelationType = ((acPower.Type & MachineType.AcpowerModule) == MachineType.AcpowerModule)
                        ? IntegratedTopologyNodeType.AcpowerModule
                        : (((acPower.Type & MachineType.DcpowerModule) == MachineType.DcpowerModule)
                            ? IntegratedTopologyNodeType.DcpowerModule
                            : IntegratedTopologyNodeType.AcpowerSwitch);
                    break;
                case ElementType.DiskArray:
                    var diskArray = target as Model.DiskArray;
                    if (diskArray == null) break;

                    setting.Identifier = diskArray.Identifier;
                    setting.RelationName = diskArray.Name;
                    setting.RelationType = IntegratedTopologyNodeType.MachineDiskArray;
                    break;
                case ElementType.DiskVolume:
                    var diskVolume = target as Model.DiskVolume;
                    if (diskVolume == null) break;

                    setting.Identifier = diskVolume.Identifier;
                    setting.RelationName = diskVolume.Name;
                    setting.RelationType = IntegratedTopologyNodeType.MachineDiskVolume;
                    break;
                case ElementType.NetworkDevice:
                    var networkDevice = target as Model.NetworkDevice;
                    if (networkDevice == null) break;

                    setting.Identifier = networkDevice.Identifier;
                    setting.RelationName = networkDevice.Name;
                    // Switches with the StorageControl or ManagementControl function bit map to
                    // ControlNetworkDevice, and other switches map to NetworkDevice. Every device
                    // type that is not Switch maps to MachineNetwork.
                    setting.RelationType = (networkDevice.Type == NetworkDeviceType.Switch)
                        ? (((networkDevice.FunctionType & FunctionType.StorageControl) == FunctionType.StorageControl
                        || (networkDevice.FunctionType & FunctionType.ManagementControl) == FunctionType.ManagementControl)
                            ? IntegratedTopologyNodeType.ControlNetworkDevice
                            : IntegratedTopologyNodeType.NetworkDevice)
                        : IntegratedTopologyNodeType.MachineNetwork;
                    break;
                case ElementType.DevicePort:
                    var serialPort = target as Model.DevicePort;
                    if (serialPort == null) break;

                    setting.Identifier = serialPort.Identifier;
                    // This case and the CustomObjectNode case are the two that fill ParentId; the
                    // other cases leave it as passed in.
                    setting.ParentId = serialPort.ParentId;
                    setting.RelationName = serialPort.Name;
                    setting.RelationType = IntegratedTopologyNodeType.SerialPort;
                    break;
                case ElementType.PhysicalGroup:
                    var rack = target as Model.PhysicalGroup;
                    // Only racks are accepted. A PhysicalGroup of any other type, such as a smart
                    // group, leaves the setting untouched.
                    if (rack == null || rack.Type != PhysicalGroupType.Rack) break;

                    setting.Identifier = rack.Identifier;
                    setting.RelationName = rack.Name;
                    setting.RelationType = IntegratedTopologyNodeType.Rack;
                    break;
                case ElementType.CustomObject:
                    var parentObj = target as Model.CustomObject;
                    if (parentObj == null) break;

                    setting.Identifier = parentObj.Identifier;
                    setting.RelationName = parentObj.Name;
                    // The relation type comes from the custom object's own Type instead of a fixed
                    // node type.
                    setting.RelationType = parentObj.Type;
                    break;
                case ElementType.CustomObjectNode:
                    var parentObjNode = target as Model.CustomObjectNode;
                    if (parentObjNode == null) break;

                    setting.Identifier = parentObjNode.Identifier;
                    setting.ParentId = parentObjNode.ParentId;
                    setting.RelationName = parentObjNode.Name;
                    setting.RelationType = IntegratedTopologyNodeType.CustomObjectNode;
                    break;
                // Element types without a case are rejected with NotSupportedException before the
                // identifier check below runs.
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageInputDataIsInvalid, type));
            }

            // If Identifier still equals Guid.Empty after the switch, for example because the cast
            // failed, this only writes a FATAL debug line and does not throw, so the caller keeps
            // the unfilled setting.
            if (Guid.Empty.Equals(setting.Identifier))
            {
                Logger.DebugLogging(DLevel.FATAL, string.Format(
                    "Invalid input data. Data={0} ElementType={1}", ((dynamic)target).Identifier, type));
            }
        }

        /// <summary>
        /// Obtain the custom object name.
        /// </summary>
        /// <param name="session">Database access object</param>
        /// <param name="customObjectId">Custom object identifier</param>
        /// <returns>Customer object name character string</returns>
        internal static string GetCustomObjectName(Transaction session, Guid customObjectId)
        {
            string tempName = string.Empty;
            // Every custom object is enumerated on each call, so the search is linear in the
            // number of objects plus all their nodes.
            Dao.CustomObject customObject = session.GetDao<Dao.CustomObject>();

            foreach (CustomObject customobj in customObject.EnumerateByXML())
            {
                // A top-level match returns at once; otherwise that object's node tree is searched
                // before moving on to the next object.
                if (customobj.Identifier.Equals(customObjectId))
                {
                    return customobj.Name;
                }

                tempName = GetCustomObjectNodeName(customObjectId, customobj.Nodes);
                // An empty result means no node matched, so the loop goes on. A node that matches
                // but has an empty name is also treated as not found.
                if (!string.IsNullOrEmpty(tempName))
                {
                    break;
                }
            }

            // Holds the node name found before a break, or string.Empty when nothing matched or
            // when there are no custom objects.
            return tempName;
        }

        /// <summary>
        /// Obtain the custom object name.
        /// </summary>
        /// <param name="customObjectId">Custom object identifier</param>
        /// <param name="nodeList">Custom object node list</param>
        /// <returns>Customer object name character string</returns>
        private static string GetCustomObjectNodeName(Guid customObjectId, IList<Model.CustomObjectNode> nodeList)
        {
            string tempName = string.Empty;

            // The search is depth-first and pre-order: each node is compared before its children,
            // and its children are searched before the next sibling.
            foreach (Model.CustomObjectNode node in nodeList)
            {
                if (node.Identifier.Equals(customObjectId))
                {
                    return node.Name;
                }

                tempName = GetCustomObjectNodeName(customObjectId, node.Nodes);
                if (!string.IsNullOrEmpty(tempName))
                {
                    break;
                }
            }

            return tempName;
        }
    }
}
