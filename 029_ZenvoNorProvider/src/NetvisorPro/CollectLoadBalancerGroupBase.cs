/*
 * Brings the stored load balancer groups of one manager in line with the virtual servers reported
 * by its load balancers. Worker creates the protocol, runs an update pass and then a collect pass,
 * and deletes the protocol in a finally block, so both passes use the protocol while it exists.
 * Each pass skips load balancers that are pending deletion or not reserved, and releases its
 * reservations in a finally block. The update pass rewrites stored groups matched by virtual IP
 * and port. The collect pass creates a group per unmatched real server, clears delete pending on
 * matched groups and marks unmatched stored groups delete pending.
 */
using System;
using System.Globalization;
using System.Net;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// ロードバランサーグループ情報のデータ収集処理クラスです。
    /// </summary>
    public class CollectLoadBalancerGroupBase : NetvisorProOperationBase
    {
        #region public constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">マネージャ情報です。</param>
        public CollectLoadBalancerGroupBase(Manager manager) :
            base(manager)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="refreshSkip">true: リフレッシュ間隔どおりのチェックを行う， false: その場で呼び出されても動作させます。</param>
        /// <param name="manager">マネージャ情報です。</param>
        public CollectLoadBalancerGroupBase(Manager manager, bool refreshSkip) :
            base(manager, refreshSkip)
        {
        }

        #endregion

        #region protected method

        /// <summary>
        /// NetvisorPro ロードバランサーグループのワーカーメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // CreateProtocol sits before the try, so DeleteProtocol runs only once creation has
            // returned.
            CreateProtocol(Manager);
            try
            {
                updateLoadBalancerGroup();
                collectLoadBalancerGroup();
            }
            finally
            {
                DeleteProtocol();
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// ロードバランサーグループ情報が既にある場合は、情報を更新します。
        /// </summary>
        private void updateLoadBalancerGroup()
        {
            // Load balancers are read in one transaction that is closed before reservation and
            // device calls. The list is filtered so devices already pending deletion are left
            // alone.
            List<NetworkDevice> loadbalancers = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                loadbalancers = getLoadBalancers(tran, Manager).FindAll(
                    delegate(NetworkDevice device)
                    {
                        // 監視対象削除ペンディング中は除く
                        return !NetworkUtility.IsDeletePending(device.ManagedSubStatus);
                    }
                    );
            }
            if (loadbalancers.Count == 0)
            {
                // ロードバランサーがない場合は処理しない
                return;
            }
            // Only identifiers returned here were reserved, and the list may hold fewer entries
            // than loadbalancers. Each device is therefore checked before use, and the finally
            // block releases exactly these identifiers.
            List<Guid> resIds = GetReserveData(loadbalancers);
            try
            {
                foreach (NetworkDevice device in loadbalancers)
                {
                    if (!resIds.Contains(device.Identifier))
                    {
                        // リソース予約が失敗していた場合
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.FatalError,
                            string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(NetworkDevice).Name, NetworkOperationBase.getDeviceString(device)));
                        continue;
                    }
                    List<LoadBalancerGroup> groups = null;
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        // Only the groups returned by getUnknownLoadBalancerGroups are candidates
                        // for rewriting. A device with none is skipped before the device is
                        // queried.
                        groups = getUnknownLoadBalancerGroups(tran, device);
                    }

                    if (groups.Count == 0)
                    {
                        // ロードバランサーグループがない場合は処理しない
                        continue;
                    }

                    // Queries the device's virtual servers by the device name and converts them to
                    // groups. This is the only protocol call in the update pass.
                    List<LoadBalancerGroup> vsGroups = ConvertLoadBalancerGroups(protocol.GetVirtualServer(device.Name));

                    // ロードバランサーグループ情報をロードバランサー情報の取得をもとに登録を行います。
                    foreach (LoadBalancerGroup convertGroup in vsGroups)
                    {
                        // 収集して登録できる情報の場合は書き換えのみ行います。
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.Trace,
                            string.Format("Collect LoadBalancerGroup [Name={0}, IpAddress={1}, Port={2}, Type={3}]",
                            convertGroup.Name,
                            convertGroup.VirtualIpAddress,
                            convertGroup.VirtualPort,
                            convertGroup.LoadBalanceType));
                        // Matching is by virtual IP and port only, and there is no break, so every
                        // stored group with the same pair is rewritten and saved. VirtualIpAddress
                        // on the converted group must not be null, since Equals is called on it.
                        foreach (LoadBalancerGroup group in groups)
                        {
                            if (convertGroup.VirtualIpAddress.Equals(group.VirtualIpAddress) &&
                                convertGroup.VirtualPort == group.VirtualPort)
                            {
                                NetvisorProProviderLog.NetDebugLog(
                                    NetworkUtility.GetMethodName(),
                                    DLevel.Info,
                                    string.Format("Update VsRsBind [Name={0}, VSName={1}, VSIpAddress={2}, VSPort={3}]",
                                    group.Name,
                                    group.VirtualServerName,
                                    group.VirtualIpAddress,
                                    group.VirtualPort));
                                group.Name = convertGroup.Name;
                                group.VirtualServerName = convertGroup.VirtualServerName;
                                group.LoadBalanceType = convertGroup.LoadBalanceType;
                                group.SessionType = convertGroup.SessionType;
                                group.Cookie = convertGroup.Cookie;
                                group.VirtualProtocol = convertGroup.VirtualProtocol;
                                // The type is read from group after it was copied from
                                // convertGroup on the line above. The device capacity is therefore
                                // kept only for WeightBalance and stored as 0 for other types.
                                group.DefaultRealServerCapacity = group.LoadBalanceType == LoadBalanceType.WeightBalance
                                    ? convertGroup.DefaultRealServerCapacity
                                    : 0;
                                group.ManagedStatus = convertGroup.ManagedStatus;
                                group.ManagedSubStatus = convertGroup.ManagedSubStatus;
                                group.ProtectFlag = false;

                                // データベースを更新します。
                                using (Transaction tran = Cmdb.Default.GetTransaction())
                                {
                                    // Each match is saved and committed in its own transaction, so
                                    // groups already updated stay saved if a later one fails.
                                    ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup groupDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                                    groupDao.Update(group);
                                    tran.Commit();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Reservations are released even when a device call or database update throws.
                ReleaseReserveModels(resIds);
            }
        }

        /// <summary>
        /// ロードバランサーグループ情報を作成します。
        /// </summary>
        private void collectLoadBalancerGroup()
        {
            // Unlike the update pass, there is no early return for an empty list; the loop simply
            // does nothing.
            List<NetworkDevice> loadbalancers = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                loadbalancers = getLoadBalancers(tran, Manager).FindAll(
                    delegate(NetworkDevice device)
                    {
                        // 監視対象削除ペンディング中は除く
                        return !NetworkUtility.IsDeletePending(device.ManagedSubStatus);
                    }
                    );
            }
            List<Guid> resIds = GetReserveData(loadbalancers);
            try
            {
                foreach (NetworkDevice device in loadbalancers)
                {
                    if (!resIds.Contains(device.Identifier))
                    {
                        // リソース予約が失敗していた場合
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.FatalError,
                            string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(NetworkDevice).Name, NetworkOperationBase.getDeviceString(device)));
                        continue;
                    }
                    List<LoadBalancerGroup> groups = null;
                    List<LoadBalancerGroup> lostGroups = null;
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        // These are two reads of the same groups. groups is the match set, while
                        // lostGroups loses an entry each time a device binding matches it. What is
                        // left at the end had no counterpart on the device.
                        groups = getLoadBalancerGroups(tran, device);
                        lostGroups = getLoadBalancerGroups(tran, device);
                    }

                    List<LoadBalancerGroup> vsGroups = ConvertLoadBalancerGroups(protocol.GetVirtualServer(device.Name));

                    // ロードバランサーグループ情報をロードバランサー情報の取得をもとに登録を行います。
                    foreach (LoadBalancerGroup convertGroup in vsGroups)
                    {
                        // 収集して登録できる情報がロードバランサーの場合VsRsBindの情報を継続してロードバランサーの数だけ作成する
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.Trace,
                                string.Format("Collect LoadBalancerGroup [VSName={0}, VSIpAddress={1}, VSPort={2}, LoadBalanceType={3}, SessionType={4}, VSProtocol={5}, Segment={6}, RSPort={7}, Weight={8}]",
                                    convertGroup.Name,
                                    convertGroup.VirtualIpAddress,
                                    convertGroup.VirtualPort,
                                    convertGroup.LoadBalanceType,
                                    convertGroup.SessionType,
                                    convertGroup.VirtualProtocol,
                                    convertGroup.Segment,
                                    convertGroup.DefaultRealServerPort,
                                    convertGroup.DefaultRealServerCapacity));
                        // Each virtual server is expanded through its bindings, looked up by
                        // virtual server name and virtual port. Each binding is expanded through
                        // the real servers of its RsName, so one stored group stands for one
                        // virtual server and real server pair.
                        List<VsRsBind> bindList = protocol.GetVsRsBind(convertGroup.Name, convertGroup.VirtualPort);
                        foreach (VsRsBind bind in bindList)
                        {
                            List<RealServer> rsList = protocol.GetRealServer(bind.RsName);
                            foreach (RealServer rs in rsList)
                            {
                                convertGroup.Segment = rs.IpAddress;
                                convertGroup.NetMask = IPAddress.Broadcast;
                                convertGroup.DefaultRealServerPort = bind.RsPort;
                                // Weight counts only for WeightBalance. Other types compare and
                                // store 0, so a different weight on such a server makes no
                                // difference to matching.
                                convertGroup.DefaultRealServerCapacity = convertGroup.LoadBalanceType == LoadBalanceType.WeightBalance
                                    ? rs.Weight
                                    : 0;

                                // VsRsBind の情報をもとに登録・更新を行います。
                                if (containsLoadBalancerGroup(
                                    convertGroup.Name,
                                    convertGroup.VirtualIpAddress,
                                    convertGroup.VirtualPort,
                                    convertGroup.LoadBalanceType,
                                    convertGroup.SessionType,
                                    convertGroup.VirtualProtocol,
                                    convertGroup.Segment,
                                    convertGroup.DefaultRealServerPort,
                                    convertGroup.DefaultRealServerCapacity,
                                    groups))
                                {
                                    // A host match takes the group out of the lost list and clears
                                    // its delete pending state, then moves on to the next real
                                    // server.
                                    lostGroups = OutOfLostTarget(lostGroups, convertGroup);
                                    continue;
                                }

                                // マッチしなかったら、10.1.2.* の形式でマッチするかチェック
                                convertGroup.Segment = IPAddress.Parse(
                                    String.Format("{0}.{1}.{2}.0",
                                        rs.IpAddress.GetAddressBytes()[0],
                                        rs.IpAddress.GetAddressBytes()[1],
                                        rs.IpAddress.GetAddressBytes()[2]));
                                convertGroup.NetMask = IPAddress.Parse("255.255.255.0");
                                // The subnet check compares the same fields as before but with the
                                // /24 segment, so one stored group for a whole subnet covers every
                                // matching real server in it.
                                if (containsLoadBalancerGroup(
                                    convertGroup.Name,
                                    convertGroup.VirtualIpAddress,
                                    convertGroup.VirtualPort,
                                    convertGroup.LoadBalanceType,
                                    convertGroup.SessionType,
                                    convertGroup.VirtualProtocol,
                                    convertGroup.Segment,
                                    convertGroup.DefaultRealServerPort,
                                    convertGroup.DefaultRealServerCapacity,
                                    groups))
                                {
                                    lostGroups = OutOfLostTarget(lostGroups, convertGroup);
                                    continue;
                                }

                                // データベースに登録します。
                                NetvisorProProviderLog.NetDebugLog(
                                    NetworkUtility.GetMethodName(),
                                    DLevel.Info,
                                    string.Format("Create VsRsBind [VSName={0}, VSIpAddress={1}, VSPort={2}, Segment={3}, RSPort={4}]",
                                    convertGroup.Name,
                                    convertGroup.VirtualIpAddress,
                                    convertGroup.VirtualPort,
                                    convertGroup.Segment,
                                    convertGroup.DefaultRealServerPort));
                                // A group not found either way is created from convertGroup as it
                                // stands now, that is with the /24 segment and mask, not the host
                                // address.
                                using (Transaction tran = Cmdb.Default.GetTransaction())
                                {
                                    createLoadBalancerGroup(tran, device, convertGroup);
                                    tran.Commit();
                                }
                                using (Transaction tran = Cmdb.Default.GetTransaction())
                                {
                                    groups = getLoadBalancerGroups(tran, device);
                                }
                            }
                        }
                    }
                    // Whatever is left was not found on the device; it is marked delete pending
                    // unless it already is.
                    foreach (LoadBalancerGroup group in lostGroups)
                    {
                        // Each lost group gets its own transaction, committed even when the group
                        // was already pending and nothing changed.
                        using (Transaction tran = Cmdb.Default.GetTransaction())
                        {
                            // 監視対象削除ペンディング中で見つからない場合は追加
                            if (!NetworkUtility.IsDeletePending(group.ManagedSubStatus))
                            {
                                changeDeletePending(tran, group, true);
                            }
                            tran.Commit();
                        }
                    }
                }
            }
            finally
            {
                // Releases the reservations made for this pass whether or not the loop completed.
                ReleaseReserveModels(resIds);
            }
        }

        /// <summary>
        /// 見つかったロードバランサーを見つからなかった情報リストから削除します。
        /// </summary>
        /// <param name="lostGroups">見つからない情報リストです。</param>
        /// <param name="convertGroup">見つかった情報です。</param>
        /// <returns>見つからなかった情報リストです。</returns>
        private List<LoadBalancerGroup> OutOfLostTarget(List<LoadBalancerGroup> lostGroups, LoadBalancerGroup convertGroup)
        {
            // Looks up the entry in lostGroups that matches on all nine fields.
            // getLoadBalancerGroup returns a single group, so each call removes at most one entry.
            LoadBalancerGroup outOfLost = getLoadBalancerGroup(
                convertGroup.Name,
                convertGroup.VirtualIpAddress,
                convertGroup.VirtualPort,
                convertGroup.LoadBalanceType,
                convertGroup.SessionType,
                convertGroup.VirtualProtocol,
                convertGroup.Segment,
                convertGroup.DefaultRealServerPort,
                convertGroup.DefaultRealServerCapacity,
                lostGroups);
            // Null means this group was already removed by an earlier match, or the match was only
            // against groups, such as a record created earlier in this pass. In that case nothing
            // changes.
            if (outOfLost != null)
            {
                lostGroups.Remove(outOfLost);
                // 監視対象削除ペンディング中の場合は復活する
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    // The delete pending state is cleared in its own committed transaction, so a
                    // group seen again on the device keeps that change even if a later step fails.
                    changeDeletePending(tran, outOfLost, false);
                    tran.Commit();
                }
            }
            // The same list instance is returned after being changed in place; the caller assigns
            // it back to lostGroups.
            return lostGroups;
        }

        #endregion
    }
}
