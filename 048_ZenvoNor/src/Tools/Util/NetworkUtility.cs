/*
 * Looks up network devices, network settings, VLAN definitions, IP address ranges, virtual bridge
 * definitions and firewall profiles by name, mostly through CompareString, which ignores case and
 * treats null and empty as equal. Each lookup returns the first match or nothing. For cmdlets,
 * GetTargetNode resolves a group path in the group view and rejects containers and group types
 * that cannot take network settings. GetTargetServerGroup takes such a node and loads its server
 * group, rejecting a General group that has VM subgroups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;

namespace ZenvoNor.Tools.Util
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// NetworkUtility を実装する。
    /// </summary>
    internal class NetworkUtility
    {
        #region メソッド

        #region 共通メソッド
        /// <summary>
        /// ネットワークデバイスを取得する。
        /// </summary>
        /// <param name="switchName">スイッチ名称</param>
        /// <param name="isPhysical">true:物理ネットワークデバイス/false:仮想ネットワークデバイス</param>
        /// <returns>ネットワークデバイス</returns>
        public static NetworkDevice GetNetworkDeviceByName(string switchName, bool isPhysical)
        {
            // Stays null when the name is empty or no managed device of the requested kind
            // matches, so callers must handle a null result.
            NetworkDevice networkDevice = null;

            if (string.IsNullOrEmpty(switchName))
            {
                return networkDevice;
            }

            // Filters run in order: unmanaged devices are skipped first, then devices of the wrong
            // kind, then devices whose names differ. The first device that passes all three is
            // returned, e.g. isPhysical true keeps only GeneralSwitch and SwitchBlade devices.
            foreach (NetworkDevice device in Context.Instance.Proxy.EnumerateNetworkDevice())
            {
                if (device.ManagedStatus != ManagedStatus.Managed)
                {
                    continue;
                }

                // 物理・仮想のデバイスを判断する。
                if (isPhysical && (device.Type != NetworkDeviceType.GeneralSwitch && device.Type != NetworkDeviceType.SwitchBlade))
                {
                    continue;
                }

                if (!isPhysical && (device.Type != NetworkDeviceType.DistributedVirtualSwitch && device.Type != NetworkDeviceType.VirtualSwitch))
                {
                    continue;
                }

                // Folds case with culture-sensitive ToLower, unlike the ordinal ignore-case
                // comparison in CompareString.
                if (device.Name.ToLower() != switchName.ToLower())
                {
                    continue;
                }

                networkDevice = device;
                break;
            }

            return networkDevice;
        }

        /// <summary>
        /// ネットワークデバイスを取得する。
        /// </summary>
        /// <param name="deviceName">スイッチ名称</param>
        /// <param name="type">スイッチ種類</param>
        /// <returns>ネットワークデバイス</returns>
        public static NetworkDevice GetNetworkDevice(string deviceName, NetworkDeviceType type)
        {
            // Unlike GetNetworkDeviceByName, this makes no managed-status check and needs an exact
            // type. A null or empty deviceName matches a device whose name is null or empty.
            return Context.Instance.Proxy.EnumerateNetworkDevice().Find((NetworkDevice device) =>
                {
                    return device.Type == type && CompareString(device.Name, deviceName);
                });
        }

        /// <summary>
        /// ネットワークセッティングを取得する。
        /// </summary>
        /// <param name="name">ネットワークName</param>
        /// <returns>ネットワークセッティング</returns>
        public static NetworkSetting GetNetworkSetting(string name)
        {
            List<NetworkSetting> networkList = new List<NetworkSetting>(Context.Instance.Proxy.EnumerateNetworkSetting());

            if (networkList.Count < 1)
            {
                return null;
            }

            // The network name goes through CompareString, so "web" matches "WEB". The first match
            // is returned, or null if none matches.
            NetworkSetting network = networkList.Find((NetworkSetting targetNetwork) =>
            {
                return CompareString(targetNetwork.Network.Name, name);
            });

            return network;
        }

        /// <summary>
        /// VLAN定義を取得する。
        /// </summary>
        public static VlanDefinition GetVlanDefinition(VlanDefinition vlanDef, List<VlanDefinition> vlanDefList)
        {
            return vlanDefList.Find((VlanDefinition targetVlanDef) =>
            {
                // The name, switch type and switch name must all match. The names ignore case and
                // treat null as empty, while the switch type is compared exactly.
                return CompareString(targetVlanDef.Name, vlanDef.Name) &&
                    targetVlanDef.SwitchType == vlanDef.SwitchType &&
                    CompareString(targetVlanDef.SwitchName, vlanDef.SwitchName);
            });
        }

        /// <summary>
        /// IPアドレスレンジを取得する。
        /// </summary>
        public static IpAddressRange GetIpAddressRange(string rangeName, List<IpAddressRange> ipRangeList)
        {
            return ipRangeList.Find((IpAddressRange targetRange) =>
             {
                 return CompareString(targetRange.Name, rangeName);
             });
        }

        /// <summary>
        /// VBR定義を取得する。
        /// </summary>
        public static VirtualBridgeDefinition GetVirtualBridgeDefinition(
            VirtualBridgeDefinition vbrDef, List<VirtualBridgeDefinition> vbrDefList)
        {
            return vbrDefList.Find((VirtualBridgeDefinition targetVbrDef) =>
            {
                // Uses case-sensitive String.Equals rather than CompareString, so "vbr1" does not
                // match "VBR1".
                return targetVbrDef.Name.Equals(vbrDef.Name);
            });
        }

        /// <summary>
        /// 指定ファイアウォールプロファイルを取得する。
        /// </summary>
        public static FirewallProfile GetFirewallProfile(string profileName)
        {
            List<FirewallProfile> profileList = new List<FirewallProfile>(Context.Instance.Proxy.EnumerateFirewallProfile());

            return profileList.Find((FirewallProfile profile) =>
            {
                // Exact, case-sensitive equality, so a null profileName matches only a profile
                // whose Name is null.
                return profileName == profile.Name;
            });
        }

        /// <summary>
        /// 文字列を比較
        /// </summary>
        /// <param name="target1">文字１</param>
        /// <param name="target2">文字２</param>
        /// <returns>同じ(true)、それ以外(false)</returns>
        public static bool CompareString(string target1, string target2)
        {
            // Null and empty count as equal. For example, (null, "") gives true, ("abc", null)
            // gives false, and ("abc", "ABC") gives true through the ordinal ignore-case
            // comparison.
            if (string.IsNullOrEmpty(target1) && string.IsNullOrEmpty(target2))
            {
                return true;
            }

            if (string.IsNullOrEmpty(target1) || string.IsNullOrEmpty(target2))
            {
                return false;
            }

            return target1.Equals(target2, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region cmdlt共通メソッド
        /// <summary>
        /// ノードを取得する。
        /// </summary>
        /// <param name="groupPath">グループパス</param>
        /// <returns>ノード</returns>
        public static TreeNodeItem GetTargetNode(string groupPath)
        {
            // ノードを取得
            int depth = 0;
            TreeNodeItem node = ZenvoNor.Tools.Util.Utility.GetTargetTreeNodeItem(ViewType.GroupView, groupPath, out depth, false);

            // A path that resolves to nothing, or to a Container node, is reported as not found,
            // with the path in the message.
            if (node == null || node.ServerGroupSubType == ServerGroupSubType.Container)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
            }

            // ネットワーク設定対象か判定
            if (!CanSettingNetwork(node))
            {
                // A node that fails CanSettingNetwork is rejected, and the message carries its
                // group type.
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.TypeError, "Type", node.GroupType));
            }

            return node;
        }

        /// <summary>
        /// ネットワーク設定可能かの判定
        /// </summary>
        /// <param name="treeNode">対象ノード</param>
        /// <returns>可能の場合、true/不可の場合、false</returns>
        public static bool CanSettingNetwork(TreeNodeItem treeNode)
        {
            // Only the General, VMServer and Physical group types accept network settings; any
            // other type yields false.
            return treeNode.GroupType == ServerGroupType.General ||
                treeNode.GroupType == ServerGroupType.VMServer || treeNode.GroupType == ServerGroupType.Physical;

        }

        /// <summary>
        /// サーバグループを取得する。
        /// </summary>
        /// <param name="groupPath">グループパス</param>
        /// <param name="treeNode">対象ノード</param>
        /// <returns>サーバグループ</returns>
        public static ServerGroup GetTargetServerGroup(string groupPath, TreeNodeItem treeNode)
        {
            // Reloads the server group by the node's Guid, and a null result is reported as not
            // found under groupPath.
            ServerGroup parentGroup = Context.Instance.Proxy.QueryGroup(treeNode.Guid);

            if (parentGroup == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
            }

            // 対象がグループ以外の場合、それ以外の処理はスキップ
            if (parentGroup.Type != ServerGroupType.General)
            {
                // Groups other than General skip the subgroup check and are returned as they are.
                return parentGroup;
            }

            // 子どもの中に仮想サーバがいる場合、エラー
            foreach (ServerGroup childGroup in Context.Instance.Proxy.EnumerateSubgroup(parentGroup.Identifier))
            {
                // A General group is rejected at the first VM-type subgroup from
                // EnumerateSubgroup, and the error names that child and its type.
                if (childGroup.Type != ServerGroupType.VM)
                {
                    continue;
                }

                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.TypeError, childGroup.Name, childGroup.Type));
            }

            return parentGroup;
        }

        #endregion
        #endregion
    }
}
