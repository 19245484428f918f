/*
 * Reconciles the virtual tenant networks stored in the CMDB with freshly collected ones, writing
 * only to networks whose reservation could be taken. InvokeProcess loads the stored networks,
 * reserves them and collects the current state, then calls OverwriteVirtualTenantNetwork. That
 * method walks each network down through bridges, routers, externals and links, and each level
 * below it through interfaces, VLANs and routes. Every level follows one pattern: a collected item
 * with no stored match is created, a matched item gets the stored identifier and is removed from
 * the stored list, and whatever remains in the stored list afterwards is deleted. The stored lists
 * are therefore consumed as they are compared, and every database change is logged at INFO level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// 情報収集仮想テナントネットワーク処理クラス
    /// </summary>
    public class CollectVirtualTenantNetwork : PFCOperationBase
    {
        /// <summary>
        /// Identifiers of stored networks for which GetReserveData succeeded. Only these may be
        /// updated or deleted, and every entry is released in InvokeProcess's finally block. The
        /// constructor creates this list, so it is never null.
        /// </summary>
        private List<Guid> reserveVTNList;

        /// <summary>
        /// Networks as just collected by GetVirtualTenantNetworkInfo. This stays null until
        /// InvokeProcess assigns it, so OverwriteVirtualTenantNetwork must not run before that.
        /// </summary>
        private List<VirtualTenantNetworkInfo> vtnList;

        /// <summary>
        /// Snapshot of the networks read from the CMDB. OverwriteVirtualTenantNetwork removes
        /// matched entries, so after its main loop only the stored networks that were not collected
        /// remain.
        /// </summary>
        private List<VirtualTenantNetworkInfo> cmdbVTNList;


        /// <summary>
        /// 仮想リンクの上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="vtn">仮想テナントネットワーク群</param>
        /// <param name="cmdbVTN">現行仮想テナントネットワーク群</param>
        private void OverwriteVirtualLink(Transaction session, VirtualTenantNetworkInfo vtn, VirtualTenantNetworkInfo cmdbVTN)
        {
            // Links that are new are connected first; matched stored links are dropped from
            // cmdbVTN's list, so the second loop sees only the stored links that vanished.
            foreach (var link in vtn.VirtualLinkList)
            {
                // When no stored link matches, the port relation is built from the collected
                // network, whose devices and interfaces were reconciled just before this method is
                // called.
                var cmdbLink = cmdbVTN.FindVirtualLink(link);
                if (cmdbLink == null)
                {
                    // 現行に該当する仮想リンクがない
                    var relation = vtn.ConstructPortRelation(link);
                    // A null relation means the link could not be turned into a port pair, so
                    // nothing is connected and nothing is logged for it.
                    if (relation != null)
                    {
                        CmdbUtility.ConnectPort(session, relation);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceDataRegisterDB,
                            relation.PortId + ":" + relation.TargetId));
                    }
                }
                else
                {
                    // Removing the match here keeps the link out of the disconnect loop below.
                    // This mutates cmdbVTN, so the stored snapshot cannot be reused after this
                    // call.
                    cmdbVTN.VirtualLinkList.Remove(cmdbLink);
                }
            }

            // Every stored link left in the list has no counterpart in the collected network and
            // is disconnected.
            foreach (var cmdbLink in cmdbVTN.VirtualLinkList)
            {
                // The stored network is tried first because the link came from it. If it cannot
                // build the relation, the collected network is tried, and a link that neither can
                // resolve is skipped silently.
                var relation = cmdbVTN.ConstructPortRelation(cmdbLink);
                if (relation == null)
                {
                    relation = vtn.ConstructPortRelation(cmdbLink);
                }
                if (relation != null)
                {
                    CmdbUtility.DisconnectPort(session, relation);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataDeleteDB,
                        relation.PortId + ":" + relation.TargetId));
                }
            }
        }

        /// <summary>
        /// 仮想External情報の上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="vtn">仮想テナントネットワーク群</param>
        /// <param name="cmdbVTN">現行仮想テナントネットワーク群</param>
        private void OverwriteVirtualExternal(Transaction session, VirtualTenantNetworkInfo vtn, VirtualTenantNetworkInfo cmdbVTN)
        {
            // Externals are matched by node name only. A stored external whose name is gone is
            // deleted as a whole logical device in the second loop.
            foreach (var external in vtn.VirtualNodeList)
            {
                // For example, a collected external named "ext1" with a stored "ext1" takes the
                // update path. A collected "ext2" with no stored match is created together with
                // the tenant network it belongs to.
                var cmdbExternal = cmdbVTN.FindVirtualExternal(external.VirtualNode.Name);
                if (cmdbExternal == null)
                {
                    // ExternalをDBに登録する
                    CmdbUtility.CreateVirtualExternalInfo(session, external, vtn.VirtualTenantNetwork);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetLogicalDeviceInfo(external.VirtualNode)));
                }
                else
                {
                    // The stored identifier is copied before the VLAN and interface steps, so any
                    // record those steps write is tied to the existing node rather than to a new
                    // one.
                    external.VirtualNode.Identifier = cmdbExternal.VirtualNode.Identifier;
                    // Vlanを突き合わせ、データベースを更新する
                    OverwriteExternalVlan(session, external, cmdbExternal);
                    // Interfaceを突き合わせ、データベースを更新する
                    OverwriteExternalInterface(session, external, cmdbExternal);
                    // Removing the match here means the deletion loop below only touches externals
                    // that were not collected.
                    cmdbVTN.VirtualNodeList.Remove(cmdbExternal);
                }
            }

            // Any stored external still listed here was not collected, so its logical device is
            // deleted.
            foreach (var cmdbExternal in cmdbVTN.VirtualNodeList)
            {
                CmdbUtility.DeleteLogicalDeviceInfo(session, cmdbExternal.VirtualNode);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetLogicalDeviceInfo(cmdbExternal.VirtualNode)));
            }
        }

        /// <summary>
        /// 仮想External情報のVLAN上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="external">仮想External情報</param>
        /// <param name="cmdbExternal">現行仮想External情報</param>
        private void OverwriteExternalVlan(Transaction session, VirtualExternalInfo external, VirtualExternalInfo cmdbExternal)
        {
            // An external has at most one VLAN, so there are four cases: both missing (nothing to
            // do), only the collected one (create), only the stored one (delete), or both (update
            // if the ids differ).
            if (cmdbExternal.Vlan == null && external.Vlan == null)
            {
                return;
            }
            // The new VLAN is attached to cmdbExternal.VirtualNode. Its identifier is the same as
            // the collected node's, since OverwriteVirtualExternal copied it over first.
            if (cmdbExternal.Vlan == null && external.Vlan != null)
            {
                CmdbUtility.CreateDeviceVlan(session, external.Vlan, cmdbExternal.VirtualNode);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataRegisterDB,
                    ModelStringBuilder.GetDeviceVlan(external.Vlan)));
            }
            else if (cmdbExternal.Vlan != null && external.Vlan == null)
            {
                CmdbUtility.DeleteDeviceVlan(session, cmdbExternal.Vlan);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDeviceVlan(cmdbExternal.Vlan)));
            }
            else
            {
                // Only VlanId is compared. For example, stored 100 and collected 100 returns
                // without a write, while stored 100 and collected 200 updates the stored record to
                // 200.
                if (cmdbExternal.Vlan.VlanId == external.Vlan.VlanId)
                {
                    return;
                }
                // Both the old and the new VLAN are passed, so the existing stored record is
                // rewritten rather than a second one added.
                CmdbUtility.UpdateDeviceVlan(session, cmdbExternal.Vlan, external.Vlan, cmdbExternal.VirtualNode);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataUpdateDB,
                    ModelStringBuilder.GetDeviceVlan(external.Vlan)));
            }
        }

        /// <summary>
        /// インターフェース情報のオーバーライド
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="external">仮想External情報</param>
        /// <param name="cmdbExternal">現行仮想External情報</param>
        private void OverwriteExternalInterface(Transaction session, VirtualExternalInfo external, VirtualExternalInfo cmdbExternal)
        {
            // 仮想externalのIFをDBに登録する
            foreach (var extif in external.InterfaceList)
            {
                // Interfaces are matched by name only. A matched interface has no attributes
                // compared or updated here; it is only linked to its stored identifier.
                var cmdbif = cmdbExternal.FindInterface(extif.Name);
                if (cmdbif == null)
                {
                    // 存在しないインターフェースを登録する
                    CmdbUtility.CreateDevicePort(session, extif, external.VirtualNode);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetDevicePort(extif)));
                }
                else
                {
                    // The collected interface takes over the stored identifier, so later steps,
                    // such as link reconciliation, refer to the existing port record.
                    extif.Identifier = cmdbif.Identifier;
                    cmdbExternal.InterfaceList.Remove(cmdbif);
                }
            }

            // DBにあって読み込んだ仮想externalのIFにないものを削除する
            foreach (var cmdbif in cmdbExternal.InterfaceList)
            {
                // Stored interfaces left after the matching loop no longer exist on the external
                // and are deleted.
                CmdbUtility.DeleteDevicePort(session, cmdbif);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDevicePort(cmdbif)));
            }
        }

        /// <summary>
        /// 仮想ルータ情報の上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="vtn">仮想テナントネットワーク群</param>
        /// <param name="cmdbVTN">現行仮想テナントネットワーク群</param>
        private void OverwriteVirtualRouter(Transaction session, VirtualTenantNetworkInfo vtn, VirtualTenantNetworkInfo cmdbVTN)
        {
            // Routers are matched by name. New routers are created under the tenant network, and
            // stored routers that were not collected are deleted after this loop.
            foreach (var router in vtn.VirtualRouterList)
            {
                var cmdbRouter = cmdbVTN.FindVirtualRouter(router.Router.Name);
                if (cmdbRouter == null)
                {
                    // DBに存在しないので登録
                    CmdbUtility.CreateVirtualRouterInfo(session, router, vtn.VirtualTenantNetwork);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetNetworkDevice(router.Router)));
                }
                else
                {
                    // The identifier is copied before the interface and route steps run, so new
                    // ports and routes are attached to the stored router.
                    router.Router.Identifier = cmdbRouter.Router.Identifier;
                    // インターフェース情報のオーバーライドを行う
                    OverwriteRouterInterface(session, router, cmdbRouter);
                    // 仮想ルータ経路情報のオーバーライドを行う
                    OverwriteRouterRouting(session, router, cmdbRouter);
                    cmdbVTN.VirtualRouterList.Remove(cmdbRouter);
                }
            }

            // Only stored routers that found no collected match remain, because matched ones were
            // removed from the list above.
            foreach (var cmdbRouter in cmdbVTN.VirtualRouterList)
            {
                // 存在しないルータの情報を削除する
                CmdbUtility.DeleteNetworkDevice(session, cmdbRouter.Router);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetNetworkDevice(cmdbRouter.Router)));
            }
        }

        /// <summary>
        /// 仮想ルータインターフェース情報のオーバーライド
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="router">仮想ルータ情報</param>
        /// <param name="cmdbRouter">現行仮想ルータ情報</param>
        private void OverwriteRouterInterface(Transaction session, VirtualRouterInfo router, VirtualRouterInfo cmdbRouter)
        {
            // Router interfaces are matched by name. Unlike bridge and external interfaces, a
            // matched interface is also compared on IP address, netmask and MAC address.
            foreach (var routerif in router.InterfaceList)
            {
                var cmdbif = cmdbRouter.FindInterface(routerif.Name);
                if (cmdbif == null)
                {
                    // 存在しないインターフェースを登録する
                    CmdbUtility.CreateDevicePort(session, routerif, router.Router);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetDevicePort(routerif)));
                }
                else
                {
                    routerif.Identifier = cmdbif.Identifier;
                    if (!Object.Equals(cmdbif.IpAddress, routerif.IpAddress) || !Object.Equals(cmdbif.Netmask, routerif.Netmask) || !Object.Equals(cmdbif.MacAddress, routerif.MacAddress))
                    {
                        // IP
                        CmdbUtility.UpdateDevicePort(session, routerif);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceDataUpdateDB,
                            ModelStringBuilder.GetDevicePort(routerif)));
                    }
                    // The matched interface is removed whether or not it was updated, so only the
                    // interfaces that disappeared reach the deletion loop.
                    cmdbRouter.InterfaceList.Remove(cmdbif);
                }
            }

            // DBにあって読み込んだ仮想ルータのIFにないものを削除する
            foreach (var cmdbif in cmdbRouter.InterfaceList)
            {
                CmdbUtility.DeleteDevicePort(session, cmdbif);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDevicePort(cmdbif)));
            }
        }

        /// <summary>
        /// 仮想ルータ経路情報のオーバーライド
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="router">仮想ルータ情報</param>
        /// <param name="cmdbRouter">現行仮想ルータ情報</param>
        private void OverwriteRouterRouting(Transaction session, VirtualRouterInfo router, VirtualRouterInfo cmdbRouter)
        {
            foreach (var routing in router.RoutingList)
            {
                // A route is identified by destination address, mask and gateway together.
                // Changing any of the three, for example only the gateway, gives no match, so the
                // new route is created and the old one is deleted below rather than updated.
                var cmdbRouting = cmdbRouter.FindRouting(routing.DestinationAddress, routing.DestinationMask, routing.RoutingGateway);
                if (cmdbRouting == null)
                {
                    // 存在しない経路を登録する
                    CmdbUtility.CreateDeviceRouting(session, routing, router.Router);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetDeviceRouting(routing)));
                }
                else
                {
                    // The whole route is the match key, so there is nothing to update; the
                    // collected route only takes the stored identifier.
                    routing.Identifier = cmdbRouting.Identifier;
                    cmdbRouter.RoutingList.Remove(cmdbRouting);
                }
            }

            // DBにあって読み込んだ仮想ルータの経路にないものを削除する
            foreach (var cmdbRouting in cmdbRouter.RoutingList)
            {
                // Routes still in the stored list were not collected and are deleted one by one.
                CmdbUtility.DeleteDeviceRouting(session, cmdbRouting);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDeviceRouting(cmdbRouting)));
            }
        }

        /// <summary>
        /// 仮想ブリッジ情報の上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="vtn">仮想テナントネットワーク群</param>
        /// <param name="cmdbVTN">現行仮想テナントネットワーク群</param>
        private void OverwriteVirtualBridge(Transaction session, VirtualTenantNetworkInfo vtn, VirtualTenantNetworkInfo cmdbVTN)
        {
            // Bridges are matched by name. A matched bridge may have its IP address and netmask
            // updated, and then has its VLANs and interfaces reconciled.
            foreach (var bridge in vtn.VirtualBridgeList)
            {
                var cmdbBridge = cmdbVTN.FindVirtualBridge(bridge.Bridge.Name);
                if (cmdbBridge == null)
                {
                    // ブリッジの登録を行う
                    CmdbUtility.CreateVirtualBridgeInfo(session, bridge, vtn.VirtualTenantNetwork);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetNetworkDevice(bridge.Bridge)));
                }
                else
                {

                    // IPアドレスとNetmaskの上書き
                    if (!Object.Equals(cmdbBridge.Bridge.IpAddress, bridge.Bridge.IpAddress) ||
                        !Object.Equals(cmdbBridge.Bridge.Netmask, bridge.Bridge.Netmask))
                    {
                        // The identifier must be set before UpdateNetworkDevice, so the update
                        // targets the stored bridge rather than an unsaved one.
                        bridge.Bridge.Identifier = cmdbBridge.Bridge.Identifier;
                        // Null handling follows Object.Equals, as for router interfaces. For
                        // example, an IP that changes from null to a value is written, and
                        // identical values skip the write.
                        CmdbUtility.UpdateNetworkDevice(session, bridge.Bridge);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceDataUpdateDB,
                            ModelStringBuilder.GetNetworkDevice(bridge.Bridge)));
                    }
                    // This is repeated for the path where neither IP nor netmask changed, so the
                    // VLAN and interface steps below always see the stored identifier.
                    bridge.Bridge.Identifier = cmdbBridge.Bridge.Identifier;
                    // Vlanを突き合わせ、データベースを更新する
                    OverwriteBridgeVlan(session, bridge, cmdbBridge);
                    // Interfaceを突き合わせ、データベースを更新する
                    OverwriteBridgeInterface(session, bridge, cmdbBridge);
                    // Removing the match leaves only the bridges that were not collected, for the
                    // deletion loop below.
                    cmdbVTN.VirtualBridgeList.Remove(cmdbBridge);
                }
            }

            // Each remaining stored bridge is removed as a network device.
            foreach (var cmdbBridge in cmdbVTN.VirtualBridgeList)
            {
                // 存在しないブリッジの情報を削除する
                CmdbUtility.DeleteNetworkDevice(session, cmdbBridge.Bridge);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetNetworkDevice(cmdbBridge.Bridge)));
            }
        }

        /// <summary>
        /// 仮想ブリッジVLAN情報の上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="bridge">仮想ブリッジ情報</param>
        /// <param name="cmdbBridge">現行仮想ブリッジ情報</param>
        private void OverwriteBridgeVlan(Transaction session, VirtualBridgeInfo bridge, VirtualBridgeInfo cmdbBridge)
        {
            foreach (var vlan in bridge.VlanList)
            {
                // A bridge VLAN is keyed by the pair of VlanId and ExternalId. For example, VLAN
                // 10 with a different ExternalId counts as a new VLAN: it is created, and the old
                // pair is deleted below.
                var cmdbVlan = cmdbBridge.FindVlan(vlan.VlanId, vlan.ExternalId);
                if (cmdbVlan == null)
                {
                    // VLANのDB登録を行う
                    CmdbUtility.CreateDeviceVlan(session, vlan, bridge.Bridge);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetDeviceVlan(vlan)));
                }
                else
                {
                    // The key is the whole content, so a match only passes on the identifier and
                    // needs no update.
                    vlan.Identifier = cmdbVlan.Identifier;
                    cmdbBridge.VlanList.Remove(cmdbVlan);
                }
            }

            // Stored VLANs left after matching no longer appear on the bridge and are deleted.
            foreach (var cmdbVlan in cmdbBridge.VlanList)
            {
                // 存在しないVLANを削除する
                CmdbUtility.DeleteDeviceVlan(session, cmdbVlan);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDeviceVlan(cmdbVlan)));
            }
        }

        /// <summary>
        /// 仮想ブリッジインターフェース情報の上書き処理
        /// </summary>
        /// <param name="session">処理セッション</param>
        /// <param name="bridge">仮想ブリッジ情報</param>
        /// <param name="cmdbBridge">現行仮想ブリッジ情報</param>
        private void OverwriteBridgeInterface(Transaction session, VirtualBridgeInfo bridge, VirtualBridgeInfo cmdbBridge)
        {
            // Bridge interfaces are matched by name only, with no attribute comparison, in the
            // same way as external interfaces.
            foreach (var bridgeif in bridge.InterfaceList)
            {
                var cmdbif = cmdbBridge.FindInterface(bridgeif.Name);
                if (cmdbif == null)
                {
                    // インターフェースのDB登録を行う
                    CmdbUtility.CreateDevicePort(session, bridgeif, bridge.Bridge);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.TraceDataRegisterDB,
                        ModelStringBuilder.GetDevicePort(bridgeif)));
                }
                else
                {
                    // The stored identifier is copied so that link reconciliation later in the
                    // same network refers to the existing port.
                    bridgeif.Identifier = cmdbif.Identifier;
                    cmdbBridge.InterfaceList.Remove(cmdbif);
                }
            }

            // Interfaces that were not collected are deleted from the stored bridge.
            foreach (var cmdbif in cmdbBridge.InterfaceList)
            {
                // 存在しないインターフェースを削除する
                CmdbUtility.DeleteDevicePort(session, cmdbif);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataDeleteDB,
                    ModelStringBuilder.GetDevicePort(cmdbif)));
            }
        }

        /// <summary>
        /// 仮想テナントネットワーク情報の上書きを行う
        /// </summary>
        private void OverwriteVirtualTenantNetwork()
        {
            // 読み込んだ情報をデータベースに書き込む。
            foreach (var vtn in vtnList)
            {
                // Each collected network gets its own transaction, so a failure partway through
                // leaves earlier networks' commits in place.
                using (var session = Cmdb.Default.GetTransaction())
                {
                    // Networks are paired by name. A collected network with no stored counterpart
                    // is created in full without any reservation check.
                    var cmdbVTN = cmdbVTNList.Find(info => info.ExistsVirtualTenantNetwork(vtn.VirtualTenantNetwork.Name));
                    if (cmdbVTN == null)
                    {
                        // DBに存在しないので登録を行う
                        CmdbUtility.CreateVirtualTenantNetworkInfo(session, vtn, Manager);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceDataRegisterDB,
                            ModelStringBuilder.GetVirtualTenantNetwork(vtn.VirtualTenantNetwork)));
                        // The commit is followed by continue because there is no stored network to
                        // reconcile or to remove from cmdbVTNList.
                        session.Commit();
                        continue;
                    }
                    // 予約の対象のみ更新する
                    if (reserveVTNList.Contains(cmdbVTN.VirtualTenantNetwork.Identifier))
                    {
                        // The order that follows matters: bridges, routers and externals are
                        // reconciled first, so their matched items carry stored identifiers and
                        // new items are created. Only then are links rebuilt from them.
                        vtn.VirtualTenantNetwork.Identifier = cmdbVTN.VirtualTenantNetwork.Identifier;
                        // ブリッジのオーバーライドを行う
                        OverwriteVirtualBridge(session, vtn, cmdbVTN);
                        // 仮想ルータのオーバーライドを行う
                        OverwriteVirtualRouter(session, vtn, cmdbVTN);
                        // externalのオーバーライドを行う
                        OverwriteVirtualExternal(session, vtn, cmdbVTN);
                        // 仮想リンクのオーバーライドを行う
                        OverwriteVirtualLink(session, vtn, cmdbVTN);
                        // Commit is called only for reserved networks. A matched network whose
                        // reservation was not obtained gets no writes and no commit.
                        session.Commit();
                    }
                    // Matched networks are removed whether or not they were reserved, so an
                    // unreserved network is never deleted just for being skipped here.
                    cmdbVTNList.Remove(cmdbVTN);
                }
            }

            // One transaction covers all deletions, so the stored networks that were not collected
            // are removed together in a single commit.
            using (var session = Cmdb.Default.GetTransaction())
            {
                // 情報が取得できなかった仮想テナントネットワークをデータベースから削除する
                foreach (var cmdbVTN in cmdbVTNList)
                {
                    // Deletion is limited to reserved networks. A stored network that was not
                    // collected and could not be reserved stays in the database.
                    if (reserveVTNList.Contains(cmdbVTN.VirtualTenantNetwork.Identifier))
                    {
                        CmdbUtility.DeleteVirtualTenantNetwork(session, cmdbVTN.VirtualTenantNetwork);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.TraceDataDeleteDB,
                            ModelStringBuilder.GetVirtualTenantNetwork(cmdbVTN.VirtualTenantNetwork)));
                    }
                }
                session.Commit();
            }
        }

        #region コンストラクタ

        /// <summary>
        /// 情報収集仮想テナントネットワーク処理クラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">プロバイダ制御・管理クラスのインスタンス</param>
        public CollectVirtualTenantNetwork(Manager manager)
            : base(manager, false, Resources.OperationCollectSwitch)
        {
            // The other two lists are left null here; InvokeProcess fills them before they are
            // used.
            this.reserveVTNList = new List<Guid>();
        }

        #endregion コンストラクタ


        /// <summary>
        /// メイン処理
        /// </summary>
        protected override void MainOperation()
        {
            // 仮想テナントネットワーク情報収集処理実行
            this.InvokeProcess();
        }

        /// <summary>
        /// 仮想テナントネットワーク情報収集処理
        /// </summary>
        public void InvokeProcess()
        {
            // CMDB上のVTN情報に隔離予約が設定されていれば予約のIdentifierを格納する
            using (var session = Cmdb.Default.GetTransaction())
            {
                // The stored snapshot is read in its own short transaction, which is closed before
                // reservations are taken or any collection starts.
                cmdbVTNList = CmdbUtility.EnumerateVirtualTenantNetworkInfo(session, Manager);
            }
            // Every stored network is offered for reservation. Those that fail remain in
            // cmdbVTNList but are later neither updated nor deleted.
            foreach (var vtn in cmdbVTNList)
            {
                if (GetReserveData(vtn.VirtualTenantNetwork))
                {
                    reserveVTNList.Add(vtn.VirtualTenantNetwork.Identifier);
                }
            }

            // The finally block releases every reservation taken above, even when collection or
            // the database writes throw.
            try
            {
                //仮想テナントネットワーク情報の取得
                vtnList = this.GetVirtualTenantNetworkInfo();

                // 取得した情報をデータベースに上書きする
                OverwriteVirtualTenantNetwork();
            }
            finally
            {
                // データ隔離予約の解除
                this.reserveVTNList.ForEach(vtnId => UnreserveModel(vtnId));
            }
        }
    }
}
