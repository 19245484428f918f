/*
 * Binds one real server, given as a server definition and one of its IP addresses, to the virtual
 * server of a load balancer group on a device, then records the server in the group in the CMDB.
 * After logging and opening the protocol, it checks the device for a pending delete, validates the
 * group and server fields and rejects duplicates. It stops early if the IP does not fit the
 * group's segment and mask. The bind is created on the device only when none exists; the binds are
 * then read back, and each matching real server is applied or skipped by bind status before its
 * CMDB relation is committed. Device and connection exceptions are reported through base handlers,
 * and the protocol is released in finally.
 */
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// VSのリアルサーバの新規追加クラスです。
    /// </summary>
    public class CreateVSRSBind : NetvisorProOperationBase, ICreateVSRSBind
    {
        /// <summary>
        /// The four constructor inputs are stored as given and returned unchanged by the
        /// ICreateVSRSBind properties.
        /// </summary>
        private NetworkDevice device;
        private LoadBalancerGroup group;
        private ServerDefinition server;
        private IpAddressDefinition ip;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">バインド先の管理サーバ。</param>
        /// <param name="device">ネットワーク機器。</param>
        /// <param name="group">追加先のロードバランサグループ。</param>
        /// <param name="server">サーバ定義。</param>
        /// <param name="ip">IPアドレス定義。</param>
        public CreateVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip)
            : base(manager)
        {
            this.device = device;
            this.group = group;
            this.server = server;
            this.ip = ip;
        }

        /// <summary>
        /// 実行ロジックです。リアルサーバを作成します。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime is filled by StartLog through ref and read again by EndLog at the end.
            NetvisorProProviderLog.StartLog(
                 NetworkUtility.GetMethodName(),
                 string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVsRsBind, Resources.Start, NetworkOperationBase.getVsString(this.group), NetworkOperationBase.getRsString(this.group, this.server, this.ip), Resources.LoadBalancer, NetworkOperationBase.getDeviceString(this.device)),
                 ref ProcessTime);

            //プロトコル作成
            CreateProtocol(Manager);
            try
            {
                // The pending-delete check on the device runs before any validation or device
                // change.
                CheckDeletePending(NetworkUtility.GetMethodName(), device, DLevel.Error);

                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                ThrowArgumentExceptionByVsField(group);
                ThrowArgumentExceptionByRsField(group, server, ip);

                // The duplicate checks for the virtual server and the real server run only after
                // both field checks.
                ThrowOperationExceptionByDoubleVs(group, null);
                ThrowOperationExceptionByDoubleRs(this.group, this.server, this.ip);

                // ロードバランサグループのネットワークセグメントとリアルサーバのIPアドレスが
                // ディバイスにバインドすることが可能かチェックする。
                string stringMessage = "";
                // If the check fails, the method returns from inside the try: finally still
                // deletes the protocol, but the 50 and 100 progress, the completion notice and the
                // end log are not emitted, and the only outcome is an Error-level notification.
                if (!CheckNetworkSegment(group.Segment, group.NetMask, ip.IpAddress))
                {
                    stringMessage = string.Format(CultureInfo.CurrentCulture,
                        Resources.WarningLoadBalancerGroup,
                        NetworkOperationBase.getVsString(this.group));
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Informational, stringMessage);
                    notifyMessage(EventHistoryLevel.Error, stringMessage);
                    return;
                }
                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);


                // A null cookie is stored back on the group as an empty string, so CreateVsRsBind
                // never receives null for it.
                if (group.Cookie == null)
                {
                    group.Cookie = "";
                }

                try
                {
                    // RealServerが既にあるかチェックする
                    if (GetVsRsBind(this.group, this.server, this.ip).Count == 0)
                    {
                        // Runs only when GetVsRsBind finds no bind for this group, server and IP,
                        // so repeating the operation does not create a second bind. The device,
                        // virtual and real server addresses are sent as strings, and the balance,
                        // session and protocol types are converted first.
                        protocol.CreateVsRsBind(device.IpAddress.ToString()
                            , this.group.Name
                            , this.group.VirtualIpAddress.ToString()
                            , this.group.VirtualPort
                            , this.server.HostName
                            , this.ip.IpAddress.ToString()
                            , this.group.DefaultRealServerPort
                            , ConvertLoadBalanceType(group.LoadBalanceType)
                            , ConvertSessionType(group.SessionType)
                            , this.group.Cookie
                            , this.group.DefaultRealServerCapacity
                            , ConvertProtocolType(group.VirtualProtocol)
                            );
                    }

                    // The binds are read again after the possible create, so a bind created just
                    // now is also processed by the loop below.
                    foreach (VsRsBind vsRsBind in GetVsRsBind(group, server, ip))
                    {
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Trace, string.Format("VsRsBind [vsName={0}, vsPort={1}, rsName={2}, rsPort={3}, status={4}]", vsRsBind.VsName, vsRsBind.VsPort, vsRsBind.RsName, vsRsBind.RsPort, vsRsBind.Status));

                        BindStatus bindStatus = ConvertBindStatus(vsRsBind.Status);

                        // For a Weighted group, only real servers whose weight equals
                        // DefaultRealServerCapacity are kept; for any other balance type every
                        // real server returned for that name is kept. Example: capacity 10 with
                        // weights 10 and 5 keeps only the first.
                        List<RealServer> realServerList = protocol.GetRealServer(vsRsBind.RsName)
                            .FindAll(realServer => (!(group.LoadBalanceType == LoadBalanceType.Weighted) || realServer.Weight == group.DefaultRealServerCapacity));

                        foreach (RealServer realServer in realServerList)
                        {
                            // Unknown and LessStrict binds are applied, and Binded and Reserved
                            // binds are skipped with a warning. Any other status, such as
                            // WithColon, is neither applied nor reported.
                            if (bindStatus == BindStatus.Unknown || bindStatus == BindStatus.LessStrict)
                            {
                                //LoadBalancerGroupのDefaultRealServerの領域が「名称:IPAdress」になっており、RealServerのバインド状態を確認する
                                if (bindStatus == BindStatus.LessStrict)
                                {
                                    //「Bind状態がわからないものがすでにある」というコメントを表示しApplyする
                                    stringMessage = string.Format(CultureInfo.CurrentCulture,
                                        Resources.WarningApplyVsRsBind,
                                        NetworkOperationBase.getVsString(this.group),
                                        NetworkOperationBase.getDeviceString(this.device));

                                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Warning, stringMessage);
                                    notifyMessage(EventHistoryLevel.Warning, stringMessage);
                                }

                                // The apply call uses the bind's virtual and real server names
                                // with the group's address and ports, this operation's IP and the
                                // device address, not the address of the matched real server.
                                protocol.ApplyVsRsBind(vsRsBind.VsName
                                   , this.group.VirtualIpAddress.ToString()
                                   , this.group.VirtualPort
                                   , vsRsBind.RsName
                                   , this.ip.IpAddress.ToString()
                                   , this.group.DefaultRealServerPort
                                   , this.device.IpAddress.ToString()
                                   );
                            }
                            else if (bindStatus == BindStatus.Binded || bindStatus == BindStatus.Reserved)
                            {
                                stringMessage = string.Format(Resources.SkipCreateVsRsBind,
                                    NetworkOperationBase.getVsString(this.group),
                                    NetworkOperationBase.getDeviceString(this.device));

                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, stringMessage);
                                notifyMessage(EventHistoryLevel.Warning, stringMessage);
                            }

                            // The CMDB relation is connected and committed for every matched real
                            // server, whatever its bind status and including skipped ones, each in
                            // its own transaction.
                            using (var trans = Cmdb.Default.GetTransaction())
                            {
                                connectLoadBalancerGroupRelation(trans, this.server, this.group, this.ip);
                                trans.Commit();
                            }
                        }
                    }
                }
                catch (NetvisorProException ex)
                {
                    // Device errors are passed, together with the device and group, to the base
                    // class handler.
                    this.NetvisorProException(
                        NetworkUtility.GetMethodName(),
                         device, group, 
                        ex);
                }
                catch (ConnectionException ex)
                {

                    NetvisorProProviderLog.NetExceptionLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.Error,
                        ex);

                    // Connection failures are logged and then reported through ErrorConnection,
                    // naming the group, the message and the manager.
                    ErrorConnection(
                         NetworkUtility.GetMethodName(),
                          string.Format(
                             CultureInfo.CurrentCulture,
                             Resources.ErrorLoadBalancerTroubleManager,
                            NetworkOperationBase.getVsString(this.group),
                            ex.Message,
                            getManagerString(this.Manager)));
                }
                // Reached on success and also after either handler returns, so progress 100 and
                // the completion notice follow a reported error unless the handler throws.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                notifyMessage(string.Format(CultureInfo.CurrentCulture,
                        Resources.UsualCreateVsRsBind, this.group.Name,
                        this.server.HostName, Resources.LoadBalancer, this.device.Name));
                // complete.

                NetvisorProProviderLog.EndLog(
                    NetworkUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVsRsBind, Resources.End, NetworkOperationBase.getVsString(this.group), NetworkOperationBase.getRsString(this.group, this.server, this.ip), Resources.LoadBalancer, NetworkOperationBase.getDeviceString(this.device)),
                    ProcessTime);
            }
            finally
            {
                DeleteProtocol();
            }

        }


        #region IProtocolOperation メンバ
        /// <summary>
        /// ネットワーク機器を取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return this.device; }
        }
        #endregion

        #region ICreateVSRSBind メンバ
        /// <summary>
        /// ロードバランサグループを取得します。
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get { return this.group; }
        }
        /// <summary>
        /// サーバ定義を取得します。
        /// </summary>
        public ServerDefinition ServerDefinition
        {
            get { return this.server; }
        }
        /// <summary>
        /// IPアドレス定義を取得します。
        /// </summary>
        public IpAddressDefinition IpAddressDefinition
        {
            get { return this.ip; }
        }
        #endregion
    }
}
