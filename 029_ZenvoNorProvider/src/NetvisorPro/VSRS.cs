/*
 * Runs load balancer group operations as Worker overrides that share much of one frame: start log,
 * create the protocol, CheckDeletePending on the device, progress steps, device calls through the
 * protocol, CMDB changes in a committed transaction, a notice, the end log, and DeleteProtocol in
 * a finally block. DeleteVSRSBind cancels and then deletes the binds of one server and IP and
 * drops their CMDB relation. CreateVSRS validates the group and records it in the CMDB, connected
 * to the device. DeleteVSRS removes the group from the device, then from the CMDB. UpdateVSRS
 * replaces the old group with the new one and undoes its steps on failure.
 */
namespace ZenvoNor.Provider.NetvisorPro
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using IpAddressDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition;
    using LoadBalancerGroupDao = ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup;
    using NetworkUtility = ZenvoNor.Provider.NetworkProvider.NetworkUtility;
    using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

    /// <summary>
    /// VSRSのBinding削除。
    /// </summary>
    public class DeleteVSRSBind : NetvisorProOperationBase, IDeleteVSRSBind
    {
        /// <summary>
        /// 削除実施するLoadBalancer。
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// LoadBalancerGroup。
        /// </summary>
        private LoadBalancerGroup group;

        /// <summary>
        /// ServerDefinition。
        /// </summary>
        private ServerDefinition server;

        /// <summary>
        /// IpAddressDefinition。
        /// </summary>
        private IpAddressDefinition ip;

        /// <summary>
        /// Binding削除クラスを初期化します。
        /// </summary>
        /// <param name="manager">削除実施するManager。</param>
        /// <param name="device">削除実施するLoadBalancer。</param>
        /// <param name="group">LoadBalancerGroup。</param>
        /// <param name="server">ServerDefinition。</param>
        /// <param name="ip">IpAddressDefinition。</param>
        public DeleteVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip)
            : base(manager)
        {
            this.device = device;
            this.group = group;
            this.server = server;
            this.ip = ip;
        }

        /// <summary>
        /// ロードバランサのBinding削除処理を実行します。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime is passed by ref so StartLog can set it; EndLog at the end of the method
            // reads the same field.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceDeleteVsRsBind, Resources.Start, getVsString(this.group), getRsString(this.group, this.server, this.ip), Resources.LoadBalancer, getDeviceString(this.device)), ref this.ProcessTime);

            // プロトコル作成
            this.CreateProtocol(this.Manager);
            try
            {

                // ロードバランサがBind中か確認
                this.CheckDeletePending(NetworkUtility.GetMethodName(), this.device, DLevel.ERROR);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                // The try/finally covers the checks above, the device work and its reporting, so the
                // protocol made above is always released, even when an exception other than the two
                // caught below escapes.
                // Bind削除
                try
                {
                    // One detail string is reused for every warning and skip message written in
                    // both loops below.
                    string detail = string.Empty;

                    // Bind解除
                    foreach (VsRsBind bind in this.GetVsRsBind(this.group, this.server, this.ip))
                    {
                        // This first pass only cancels binds. BIND and FAILEDBIND are cancelled,
                        // with an extra warning for FAILEDBIND; CANCEL and FAILEDCANCEL are
                        // reported and skipped; any other status, such as NONE, is left for the
                        // second pass.
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "VsRsBind [vsName={0}, vsPort={1}, rsName={2}, rsPort={3}, status={4}]", bind.VsName, bind.VsPort, bind.RsName, bind.RsPort, bind.Status));
                        BindStatus status = ConvertBindStatus(bind.Status);
                        if (status == BindStatus.BIND || status == BindStatus.FAILEDBIND)
                        {
                            // FailedBind
                            if (status == BindStatus.FAILEDBIND)
                            {
                                detail = string.Format(null, Resources.WarningCancelVsRsBind, getVsString(this.group), getDeviceString(this.device));
                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.WARN, detail);
                                this.notifyMessage(EventHistoryLevel.WARNING, detail);
                            }

                            // The virtual IP and port and the real server port come from the
                            // group, and the device address comes from the device, not from the
                            // bind.
                            this.protocol.CancelVsRsBind(bind.VsName, this.group.VirtualIpAddress.ToString(), this.group.VirtualPort, bind.RsName, IpAddressDefinition.IpAddress.ToString(), this.group.DefaultRealServerPort, this.device.IpAddress.ToString());
                        }
                        else if (status == BindStatus.CANCEL || status == BindStatus.FAILEDCANCEL)
                        {
                            detail = string.Format(Resources.SkipCancelVsRsBind, getVsString(this.group), getDeviceString(this.device));
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.INFO, detail);
                            this.notifyMessage(EventHistoryLevel.WARNING, detail);
                        }
                    }

                    // Bind削除
                    foreach (VsRsBind bind in this.GetVsRsBind(this.group, this.server, this.ip))
                    {
                        // GetVsRsBind is called again rather than reusing the first result, so the
                        // statuses checked here come from a call made after the cancellations
                        // above.
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "VsRsBind [vsName={0}, vsPort={1}, rsName={2}, rsPort={3}, status={4}]", bind.VsName, bind.VsPort, bind.RsName, bind.RsPort, bind.Status));
                        BindStatus status = ConvertBindStatus(bind.Status);

                        // The real servers are looked up by the bind's real server name and copied
                        // into a list, which the filter below walks.
                        List<RealServer> list = new List<RealServer>(this.protocol.GetRealServer(bind.RsName));

                        Predicate<RealServer> match = delegate(RealServer realServer)
                        {
                            // For any balance type other than weighted round robin, every real
                            // server matches. For weighted round robin, only servers whose weight
                            // equals the group's default capacity match: with capacity 10, servers
                            // weighted 10 and 5 give one match.
                            return (this.group.LoadBalanceType != LoadBalanceType.WEIGHTED_ROUNDROBIN || realServer.Weight == this.group.DefaultRealServerCapacity);
                        };

                        foreach (RealServer rs in list.Where(r => match(r)))
                        {
                            // Only NONE and FAILEDBIND binds are deleted. BIND and other statuses
                            // do nothing, and CANCEL or FAILEDCANCEL produce one skip message for
                            // each matching real server.
                            if (status == BindStatus.NONE || status == BindStatus.FAILEDBIND)
                            {
                                // Unlike the cancel call, this passes the bind's own virtual port,
                                // formatted with the current culture, together with the matched
                                // real server's address.
                                this.protocol.DeleteVsRsBind(bind.VsName, this.group.VirtualIpAddress.ToString(), bind.VsPort.ToString(CultureInfo.CurrentCulture), bind.RsName, rs.IpAddress.ToString(), this.group.DefaultRealServerPort);
                            }
                            else if (status == BindStatus.CANCEL || status == BindStatus.FAILEDCANCEL)
                            {
                                detail = string.Format(Resources.SkipDeleteVsRsBind, getVsString(this.group), getDeviceString(this.device));
                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.INFO, detail);
                                this.notifyMessage(EventHistoryLevel.WARNING, detail);
                            }
                        }
                    }

                    // 接続関係削除
                    using (var t = Cmdb.Default.GetTransaction())
                    {
                        // The CMDB relation is removed only after both device passes succeed, in
                        // its own transaction. An exception thrown above skips this step.
                        this.disconnectLoadBalancerGroupRelation(t, this.server, this.group, this.ip);

                        t.Commit();
                    }
                }
                catch (NetvisorProException e)
                {
                    // A device error is handed to the base handler. If the handler returns
                    // normally, execution goes on to the 100% progress step and the completion
                    // notice below.
                    this.NetvisorProException(NetworkUtility.GetMethodName(), this.device, this.group, e);
                }
                catch (ConnectionException e)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.FATAL, e);
                    // A connection failure is logged at FATAL level and then reported with the
                    // manager's description.
                    this.ErrorConnection(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerTroubleManager, getVsString(this.group), e.Message, getManagerString(this.Manager)));
                }

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                // The completion notice names the group, the server host and the device.
                this.notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVsRsBind, this.group.Name, this.server.HostName, Resources.LoadBalancer, this.device.Name));

                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceDeleteVsRsBind, Resources.End, getVsString(this.group), getRsString(this.group, this.server, this.ip), Resources.LoadBalancer, getDeviceString(this.device)), this.ProcessTime);
            }
            finally
            {
                // プロトコル削除
                this.DeleteProtocol();
            }
        }

        /// <summary>
        /// 対象Networkデバイスを取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return this.device;
            }
        }

        /// <summary>
        /// LoadBalancerGroupを取得します。
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get
            {
                return this.group;
            }
        }

        /// <summary>
        /// 解除対象RealServerを取得します。
        /// </summary>
        public ServerDefinition ServerDefinition
        {
            get
            {
                return this.server;
            }
        }

        /// <summary>
        /// 解除対象IPを取得します。
        /// </summary>
        public IpAddressDefinition IpAddressDefinition
        {
            get
            {
                return this.ip;
            }
        }
    }

    /// <summary>
    /// VSRS作成。
    /// </summary>
    public class CreateVSRS : NetvisorProOperationBase, ICreateVSRS
    {
        /// <summary>
        /// LoadBalancer。
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// LoadBalancerGroup。
        /// </summary>
        private LoadBalancerGroup group;

        /// <summary>
        /// VSRS作成クラスの初期化を行います。
        /// </summary>
        /// <param name="manager">Manager。</param>
        /// <param name="device">LoadBalancer。</param>
        /// <param name="group">LoadBalancerGroup。</param>
        public CreateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup group)
            : base(manager)
        {
            // Both references are kept for Worker and for the read-only properties below.
            this.device = device;
            this.group = group;
        }

        /// <summary>
        /// 登録を行います。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime set here by StartLog is read by EndLog when the method finishes.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceCreateVsRsBind, Resources.Start, getVsString(this.group), getRsString(this.group), Resources.LoadBalancer, getDeviceString(this.device)), ref this.ProcessTime);

            // プロトコル作成
            this.CreateProtocol(this.Manager);
            try
            {

                // ロードバランサがBind中か確認
                this.CheckDeletePending(NetworkUtility.GetMethodName(), this.device, DLevel.FATAL);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // 入力項目チェック
                this.ThrowArgumentExceptionByVsField(this.group);
                // The field checks run before the double-registration check and before any CMDB
                // write, so invalid input leaves the CMDB untouched.
                this.ThrowArgumentExceptionByRsField(this.group);

                // 二重登録チェック
                this.ThrowOperationExceptionByDoubleVs(this.group);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                // 既存指定チェック
                using (var t = Cmdb.Default.GetTransaction())
                {
                    // This transaction is only used to read the device's groups and is never
                    // committed.
                    List<LoadBalancerGroup> list = this.getLoadBalancerGroups(t, this.device);

                    // A group counts as already present only when it matches all nine compared
                    // fields, from name through default real server capacity, in the device's
                    // current list.
                    if (this.containsLoadBalancerGroup(this.group.Name, this.group.VirtualIpAddress, this.group.VirtualPort, this.group.LoadBalanceType, this.group.SessionType, this.group.VirtualProtocol, this.group.Segment, this.group.DefaultRealServerPort, this.group.DefaultRealServerCapacity, list))
                    {
                        this.ErrorOperation(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerDoubleVsRs, getVsString(this.group), this.group.VirtualIpAddress.ToString(), this.group.Segment.ToString()));
                    }
                }

                // 登録
                // A null cookie is stored as empty so the saved group never holds null in that
                // field.
                if (this.group.Cookie == null)
                {
                    // Done before the transaction so the record created below always has a
                    // non-null cookie.
                    this.group.Cookie = string.Empty;
                }

                using (var t = Cmdb.Default.GetTransaction())
                {
                    LoadBalancerGroupDao lbg = t.GetDao<LoadBalancerGroupDao>();

                    // A null or empty virtual server name falls back to the group name; a given
                    // name is kept.
                    if (string.IsNullOrEmpty(this.group.VirtualServerName))
                    {
                        this.group.VirtualServerName = this.group.Name;
                    }

                    // The group is stored as managing with an incomplete sub-status.
                    this.group.ManagedStatus = ManagedStatus.MANAGING;
                    this.group.ManagedSubStatus = ManagedSubStatus.INCOMPLETE;
                    // Create comes before Connect so the group record exists before it is linked
                    // to the device; both are applied together by one commit.
                    lbg.Create(this.group);

                    // Connect takes a collection, so the single group is wrapped in one.
                    LoadBalancerGroupCollection c = new LoadBalancerGroupCollection();
                    c.Add(this.group);
                    lbg.Connect(this.device, c);

                    t.Commit();
                }

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                // イベント通知
                this.notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateVsRsBind, this.group.Name, this.group.Segment, Resources.LoadBalancer, this.device.Name));

                // EndLog runs only when every step above succeeded; on an exception the finally
                // still releases the protocol.
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceCreateVsRsBind, Resources.End, getVsString(this.group), getRsString(this.group), Resources.LoadBalancer, getDeviceString(this.device)), this.ProcessTime);
            }
            finally
            {
                // プロトコル削除
                this.DeleteProtocol();
            }
        }

        /// <summary>
        /// 対象Networkデバイスを取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return this.device;
            }
        }

        /// <summary>
        /// LoadBalancerGroupを取得します。
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get
            {
                return this.group;
            }
        }
    }

    /// <summary>
    /// VSRS削除。
    /// </summary>
    public class DeleteVSRS : NetvisorProOperationBase, IDeleteVSRS
    {
        /// <summary>
        /// LoadBalancer。
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// LoadBalancerGroup。
        /// </summary>
        private LoadBalancerGroup group;

        /// <summary>
        /// VSRS削除クラスの初期化を行います。
        /// </summary>
        /// <param name="manager">Manager。</param>
        /// <param name="device">LoadBalancer。</param>
        /// <param name="group">LoadBalancerGroup。</param>
        public DeleteVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup group)
            : base(manager)
        {
            // Worker reads these through the NetworkDevice and LoadBalancerGroup properties, which
            // return the same fields.
            this.device = device;
            this.group = group;
        }

        /// <summary>
        /// VSRS削除を行います。
        /// </summary>
        protected override void Worker()
        {
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceDeleteVsRsBind, Resources.Start, getVsString(this.group), getRsString(this.group), Resources.LoadBalancer, getDeviceString(this.device)), ref this.ProcessTime);

            // プロトコル作成
            this.CreateProtocol(this.Manager);
            try
            {

                // ロードバランサがBind中か確認
                this.CheckDeletePending(NetworkUtility.GetMethodName(), this.device, DLevel.ERROR);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // The group is removed from the device before the CMDB. If this throws, the CMDB
                // record is kept and the finally still releases the protocol.
                this.DeleteLBGroup(this.NetworkDevice, this.LoadBalancerGroup);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                using (var t = Cmdb.Default.GetTransaction())
                {
                    // Removal from the CMDB takes effect only when Commit is reached.
                    this.removeLoadBalancerGroup(t, this.LoadBalancerGroup);

                    t.Commit();
                }

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                // イベント通知
                this.notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVsRsBind, this.group.Name, this.group.Segment, Resources.LoadBalancer, this.device.Name));

                // The end log uses the delete trace text with the same group and device
                // descriptions as the start log.
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceDeleteVsRsBind, Resources.End, getVsString(this.group), getRsString(this.group), Resources.LoadBalancer, getDeviceString(this.device)), this.ProcessTime);
            }
            finally
            {
                // プロトコル削除
                this.DeleteProtocol();
            }
        }

        /// <summary>
        /// 対象Networkデバイスを取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return this.device;
            }
        }

        /// <summary>
        /// LoadBalancerGroupを取得します。
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get
            {
                return this.group;
            }
        }
    }

    /// <summary>
    /// VSRS変更。
    /// </summary>
    public class UpdateVSRS : NetvisorProOperationBase, IUpdateVSRS
    {
        /// <summary>
        /// LoadBalancer。
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// Old LoadBalancerGroup。
        /// </summary>
        private LoadBalancerGroup oldGroup;

        /// <summary>
        /// New LoadBalancerGroup。
        /// </summary>
        private LoadBalancerGroup newGroup;

        /// <summary>
        /// VSRS編集クラスの初期化を行います。
        /// </summary>
        /// <param name="manager">Manager。</param>
        /// <param name="device">LoadBalancer。</param>
        /// <param name="oldGroup">Old LoadBalancerGroup。</param>
        /// <param name="newGroup">New LoadBalancerGroup。</param>
        public UpdateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup oldGroup, LoadBalancerGroup newGroup)
            : base(manager)
        {
            // The old group is the current saved state and the rollback target; the new group
            // holds the edited values.
            this.device = device;
            this.oldGroup = oldGroup;
            this.newGroup = newGroup;
        }

        /// <summary>
        /// VSRS変更を行います。
        /// </summary>
        protected override void Worker()
        {
            // The start log uses the create trace text and describes the new group.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceCreateVsRsBind, Resources.Start, getVsString(this.newGroup), getRsString(this.newGroup), Resources.LoadBalancer, getDeviceString(this.device)), ref this.ProcessTime);

            // プロトコル作成
            this.CreateProtocol(this.Manager);

            // ロードバランサがBind中か確認
            this.CheckDeletePending(NetworkUtility.GetMethodName(), this.device, DLevel.FATAL);

            // 進捗設定
            this.SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

            // 入力項目チェック
            this.ThrowArgumentExceptionByVsField(this.newGroup);
            // The new group's virtual and real server fields are checked before any device or CMDB
            // change.
            this.ThrowArgumentExceptionByRsField(this.newGroup);

            // 二重登録チェック
            this.ThrowOperationExceptionByDoubleVs(this.newGroup, this.oldGroup);

            // 進捗設定
            this.SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

            // 既存指定チェック
            this.CheckSameLBGroup();

            // 編集前ServerDefinition, IpAddressDefinition を取得
            List<ServerDefinition> serverList = null;
            // Both lists are read before anything changes. The server list comes from the old
            // group and the IP list holds every IP definition, since Enumerate is called with no
            // filter. CreateLBGroup uses them for the new group and, on rollback, to rebuild the
            // old one.
            List<IpAddressDefinition> ipList = null;

            using (var t = Cmdb.Default.GetTransaction())
            {
                ServerDefinitionDao sd = t.GetDao<ServerDefinitionDao>();
                serverList = new List<ServerDefinition>(sd.Enumerate(this.OldGroup));
                IpAddressDefinitionDao ipd = t.GetDao<IpAddressDefinitionDao>();
                ipList = new List<IpAddressDefinition>(ipd.Enumerate());
            }

            // 編集
            try
            {
                // The order is: delete the old group on the device, save the new data in the CMDB,
                // then create the new group on the device.
                this.DeleteLBGroup(this.NetworkDevice, this.OldGroup);

                // 進捗設定
                this.SetProgressPercentage(NetworkUtility.GetMethodName(), 75);

                // CMDB保存
                this.UpdateLoadBalancerData(this.newGroup);
                this.CreateLBGroup(this.NetworkDevice, this.newGroup, serverList, ipList);
            }
            catch (ConnectionException)
            {
                // On a connection failure only the CMDB data is put back to the old group, and no
                // further device call is made before rethrowing.
                this.UpdateLoadBalancerData(this.oldGroup);
                throw;
            }
            catch (Exception)
            {
                // Any other failure is undone in reverse: the new group is removed from the
                // device, the old data is saved, and the old group is recreated from the lists
                // read earlier. An exception from one of these steps replaces the original one.
                this.DeleteLBGroup(this.NetworkDevice, this.newGroup);
                this.UpdateLoadBalancerData(this.oldGroup);
                this.CreateLBGroup(this.NetworkDevice, this.oldGroup, serverList, ipList);
                throw;
            }
            finally
            {
                // プロトコル削除
                this.DeleteProtocol();
            }

            // 進捗設定
            this.SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

            // イベント通知
            this.notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateVsRsBind, this.newGroup.Name, this.newGroup.Segment, Resources.LoadBalancer, this.device.Name));

            // Progress, notice and end log are reached only after the try block succeeds; both
            // catch blocks rethrow.
            NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(null, Resources.TraceCreateVsRsBind, Resources.End, getVsString(this.newGroup), getRsString(this.newGroup), Resources.LoadBalancer, getDeviceString(this.device)), this.ProcessTime);
        }

        /// <summary>
        /// 新規入力されたLoadBalancerGroup情報に同一のLoadBalancerGroupが存在するか判定.
        /// </summary>
        private void CheckSameLBGroup()
        {
            // The device's groups are read in a transaction that is never committed and is
            // disposed before the comparison.
            List<LoadBalancerGroup> list = null;
            using (var t = Cmdb.Default.GetTransaction())
            {
                list = this.getLoadBalancerGroups(t, this.NetworkDevice);
            }

            if (this.containsLoadBalancerGroup(this.NewGroup.Name, this.NewGroup.VirtualIpAddress, this.NewGroup.VirtualPort, this.NewGroup.LoadBalanceType, this.NewGroup.SessionType, this.NewGroup.VirtualProtocol, this.NewGroup.Segment, this.NewGroup.DefaultRealServerPort, this.NewGroup.DefaultRealServerCapacity, list))
            {
                LoadBalancerGroup ret = this.getLoadBalancerGroup(this.NewGroup.Name, this.NewGroup.VirtualIpAddress, this.NewGroup.VirtualPort, this.NewGroup.LoadBalanceType, this.NewGroup.SessionType, this.NewGroup.VirtualProtocol, this.NewGroup.Segment, this.NewGroup.DefaultRealServerPort, this.NewGroup.DefaultRealServerCapacity, list);

                // A match that has the old group's identifier is the group being edited, so it is
                // allowed. For example, saving group G with no changes matches G itself, while a
                // match on another group H is reported as a double registration.
                if (!ret.Identifier.Equals(this.OldGroup.Identifier))
                {
                    this.ErrorOperation(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerDoubleVsRs, getVsString(this.NewGroup), this.NewGroup.VirtualIpAddress.ToString(), this.NewGroup.Segment.ToString()));
                }
            }
        }

        /// <summary>
        /// ロードバランサグループ情報を更新します.
        /// </summary>
        /// <param name="lbGroup">更新するLBグループ情報.</param>
        private void UpdateLoadBalancerData(LoadBalancerGroup lbGroup)
        {
            using (var t = Cmdb.Default.GetTransaction())
            {
                LoadBalancerGroupDao lbg = t.GetDao<LoadBalancerGroupDao>();
                // The virtual server name is always overwritten with the group name here, unlike
                // in CreateVSRS, which keeps a non-empty name.
                lbGroup.VirtualServerName = lbGroup.Name;
                // Only the SETTING_FAILED bit is cleared; any other sub-status bits already set
                // stay as they are.
                lbGroup.ManagedSubStatus &= ~ManagedSubStatus.SETTING_FAILED;
                // This method saves both the new group and, on rollback, the old one, so both pass
                // through the same name and sub-status changes.
                lbg.Update(lbGroup);
                t.Commit();
            }
        }

        /// <summary>
        /// 対象Networkデバイスを取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return this.device;
            }
        }

        /// <summary>
        /// 編集前LoadBalancerGroupを取得します。
        /// </summary>
        public LoadBalancerGroup OldGroup
        {
            get
            {
                return this.oldGroup;
            }
        }

        /// <summary>
        /// 編集後LoadBalancerGroupを取得します。
        /// </summary>
        public LoadBalancerGroup NewGroup
        {
            get
            {
                return this.newGroup;
            }
        }
    }
}
