/*
 * Removes the real server binds of one load balancer group's virtual server from a device in two
 * passes, and disconnects the affected server definitions from the group in the CMDB. Both passes
 * list binds by the group name, falling back to a name built from the virtual IP when that finds
 * none, and filter the real servers of each bind as the create operation does. The first pass
 * cancels WithColon and LessStrict binds. The second pass re-reads the binds, deletes Unknown and
 * LessStrict binds, and for every matched real server disconnects each server definition that owns
 * that server's IP. Binded and Reserved binds stay on the device with a warning in both passes;
 * device errors are mapped by error type, and the protocol is released in finally.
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
    /// VSの一括削除クラスです。
    /// </summary>
    public class DeleteManyVSRSBinds : NetvisorProOperationBase
    {
        /// <summary>
        /// Both inputs are stored as given; the group supplies the names, addresses, ports and the
        /// weight filter used in both passes.
        /// </summary>
        private NetworkDevice device;
        private LoadBalancerGroup group;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">解除バインド先の管理サーバ。</param>
        /// <param name="device">ネットワーク機器。</param>
        /// <param name="group">ロードバランサグループ。</param>
        public DeleteManyVSRSBinds(Manager manager, NetworkDevice device, LoadBalancerGroup group)
            : base(manager)
        {
            this.device = device;
            this.group = group;
        }

        /// <summary>
        /// VsRsBindの一括削除を行います。
        /// </summary>
        protected override void Worker()
        {
            // The log names the real server part with the literal RealServer because no single
            // server is targeted.
            NetvisorProProviderLog.StartLog(
                 NetworkUtility.GetMethodName(),
                 string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVsRsBind, Resources.Start, NetworkOperationBase.getVsString(this.group), "RealServer", Resources.LoadBalancer, NetworkOperationBase.getDeviceString(this.device)),
                 ref ProcessTime);

            // プロトコル作成
            this.CreateProtocol(Manager);
            // Progress 25 is reported before the try, right after the protocol is created.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

            try
            {
                // The lists and the message are declared outside the passes so that both passes
                // reuse them.
                List<VsRsBind> vsRsBindList = null;
                List<RealServer> realServerList = null;
                string stringMessage = "";
                // One try covers both passes and all CMDB updates, so a device error in the first
                // pass skips the second pass and every disconnect.
                try
                {
                    // VS、RS削除
                    vsRsBindList = protocol.GetVsRsBinds(this.group.Name
                        , this.group.VirtualPort
                        , this.group.Segment
                        , this.group.NetMask
                        , this.group.DefaultRealServerPort);
                    if (vsRsBindList.Count == 0)
                    {
                        vsRsBindList = protocol.GetVsRsBinds(string.Format("NVP_VS_{0}",
                                        this.group.VirtualIpAddress.ToString()),
                            this.group.VirtualPort, this.group.Segment, this.group.NetMask,
                            this.group.DefaultRealServerPort);
                    }

                    foreach (VsRsBind vsRsBind in vsRsBindList)
                    {
                        // The status is converted once per bind and decides the action for every
                        // real server of that bind.
                        BindStatus bindStatus = ConvertBindStatus(vsRsBind.Status);

                        // Binds with Unknown status are left out of the first pass entirely; they
                        // are handled only by the delete in the second pass.
                        if(bindStatus != BindStatus.Unknown)
                        {
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName()
                                , DLevel.Trace
                                , string.Format("VsRsBind [vsName={0}, vsPort={1}, rsName={2}, rsPort={3}, status={4}]"
                                , vsRsBind.VsName, vsRsBind.VsPort, vsRsBind.RsName, vsRsBind.RsPort, vsRsBind.Status));

                            // The Weighted filter keeps only real servers whose weight equals
                            // DefaultRealServerCapacity; other balance types keep every real
                            // server returned for that name.
                            realServerList = protocol.GetRealServer(vsRsBind.RsName)
                                .FindAll(realServer => (!(group.LoadBalanceType == LoadBalanceType.Weighted) || realServer.Weight == group.DefaultRealServerCapacity));

                            foreach (RealServer realServer in realServerList)
                            {
                                // Cancelling uses the matched real server's own name and IP.
                                // LessStrict binds are cancelled too, but only after a warning is
                                // logged and notified.
                                if (bindStatus == BindStatus.WithColon || bindStatus == BindStatus.LessStrict)
                                {
                                    //LoadBalancerGroupのDefaultRealServerの領域が「名称:IPAdress」になっており、RealServerのバインド状態を確認する
                                    //厳密ではない「名称:IPAdress」がある場合もここへ入り、厳密ではないというポップアップ表示後にCancelする
                                    if(bindStatus == BindStatus.LessStrict)
                                    {
                                        stringMessage = string.Format(CultureInfo.CurrentCulture,
                                            Resources.WarningCancelVsRsBind,
                                            NetworkOperationBase.getVsString(this.group),
                                            NetworkOperationBase.getDeviceString(this.device));


                                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Warning, stringMessage);
                                        notifyMessage(EventHistoryLevel.Warning, stringMessage);
                                    }
                                    protocol.CancelVsRsBind(vsRsBind.VsName
                                        , this.group.VirtualIpAddress.ToString()
                                        , this.group.VirtualPort
                                        , realServer.Name
                                        , realServer.IpAddress.ToString()
                                        , this.group.DefaultRealServerPort
                                        , this.device.IpAddress.ToString()
                                        );
                                }
                                else if (bindStatus == BindStatus.Binded || bindStatus == BindStatus.Reserved)
                                {
                                    // Binded and Reserved binds are not cancelled; only a warning
                                    // is logged and notified. Statuses outside these four cause no
                                    // action in this pass.
                                    stringMessage = string.Format(
                                        Resources.SkipCancelVsRsBind,
                                        NetworkOperationBase.getVsString(this.group),
                                        NetworkOperationBase.getDeviceString(this.device));

                                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, stringMessage);
                                    notifyMessage(EventHistoryLevel.Warning, stringMessage);
                                }
                            }
                        }
                    }
                    // Progress 50 is reported only when the first pass finished without an
                    // exception.
                    SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                    // VSのRealServer削除
                    vsRsBindList = protocol.GetVsRsBinds(this.group.Name, this.group.VirtualPort, this.group.Segment, this.group.NetMask, this.group.DefaultRealServerPort);
                    // The binds are read again so the second pass sees the statuses the device
                    // reports after the cancels. A bind cancelled above is deleted below only if
                    // it is now reported as Unknown or LessStrict.
                    if (vsRsBindList.Count == 0)
                    {
                        vsRsBindList = protocol.GetVsRsBinds(string.Format("NVP_VS_{0}", this.group.VirtualIpAddress.ToString()), this.group.VirtualPort, this.group.Segment, this.group.NetMask, this.group.DefaultRealServerPort);
                    }
                    foreach (VsRsBind vsRsBind in vsRsBindList)
                    {
                        // Unlike the first pass, every bind is logged here, Unknown included, at
                        // Debug level.
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.Debug,
                            string.Format("VsRsBind [vsName={0}, vsPort={1}, rsName={2}, rsPort={3}, status={4}]",
                            vsRsBind.VsName, vsRsBind.VsPort, vsRsBind.RsName,
                            vsRsBind.RsPort, vsRsBind.Status));

                        BindStatus bindStatus = ConvertBindStatus(vsRsBind.Status);

                        // The same weight filter as in the first pass, applied to the re-read
                        // binds.
                        realServerList = protocol.GetRealServer(vsRsBind.RsName)
                            .FindAll(realServer => ( !(group.LoadBalanceType == LoadBalanceType.Weighted) || realServer.Weight == group.DefaultRealServerCapacity));

                        foreach (RealServer realServer in realServerList)
                        {
                            // Binds that still report WithColon are neither deleted nor reported
                            // here, but they still go through the CMDB step below.
                            if (bindStatus == BindStatus.Unknown || bindStatus == BindStatus.LessStrict)
                            {
                                protocol.DeleteVsRsBind(vsRsBind.VsName
                                   , this.group.VirtualIpAddress.ToString()
                                   , this.group.VirtualPort
                                   , realServer.Name
                                   , realServer.IpAddress.ToString()
                                   , this.group.DefaultRealServerPort);
                            }
                            else if (bindStatus == BindStatus.Binded || bindStatus == BindStatus.Reserved)
                            {
                                // A skipped bind still reaches the CMDB step, where the status
                                // check keeps its relation in place.
                                stringMessage = string.Format(
                                    Resources.SkipDeleteVsRsBind,
                                    NetworkOperationBase.getVsString(this.group),
                                    NetworkOperationBase.getDeviceString(this.device));

                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, stringMessage);
                                notifyMessage(EventHistoryLevel.Warning, stringMessage);
                            }

                            // サーバ定義取得
                            List<ServerDefinition> serverDefinitionList = null;

                            // The group's server definitions are read in a transaction that is
                            // never committed, and they are read again for every matched real
                            // server.
                            using (var trans = Cmdb.Default.GetTransaction())
                            {
                                serverDefinitionList = getServerDefinitions(trans, group);

                            }

                            foreach (ServerDefinition serverDefinition in serverDefinitionList)
                            {
                                // Each server definition gets its own transaction, which is
                                // committed only when a relation was disconnected; otherwise it is
                                // disposed without a commit.
                                using (var trans = Cmdb.Default.GetTransaction())
                                {
                                    List<IpAddressDefinition> ipAddressDefinitionList
                                        = getIpAddressDefinitions(trans, serverDefinition);

                                    // Only server definitions that own an IP definition matching
                                    // the real server's address are considered.
                                    if (containsIpAddressDefinition(realServer.IpAddress, ipAddressDefinitionList))
                                    {
                                        var dao = trans.GetDao
                                            <ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
                                        var serverDao = trans.GetDao
                                            <ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                                        // The matching IP definition supplies the
                                        // ServerDefinitionId used to read the group relation.
                                        IpAddressDefinition ipAddressDefinition
                                            = getIpAddressDefinition(realServer.IpAddress, ipAddressDefinitionList);

                                        if (ipAddressDefinition != null
                                            && bindStatus != BindStatus.Binded && bindStatus != BindStatus.Reserved)
                                        {
                                            // The relation is read by the group identifier and
                                            // that server definition's ID; when none exists,
                                            // nothing is disconnected.
                                            LoadBalancerGroupRelation connectIpAddressDefinition
                                                = dao.Read(this.group.Identifier, ipAddressDefinition.ServerDefinitionId);

                                            if (connectIpAddressDefinition != null)
                                            {
                                                // A collection holding just this definition is
                                                // passed, so only it is disconnected from the group.
                                                var disconnect
                                                    = new ServerDefinitionCollection();

                                                disconnect.Add(serverDefinition);

                                                // The group is disconnected in the database only when
                                                // the bind was not skipped as Binded or Reserved on
                                                // the device.
                                                serverDao.Disconnect(this.group
                                                    , disconnect);

                                                trans.Commit();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (NetvisorProException ex)
                {
                    // The exception is logged first, then its ErrorType picks the report. A
                    // message error becomes a connection error naming the device, the two command
                    // errors become operation errors carrying the device message, and any other
                    // type is reported as manager trouble.
                    NetvisorProProviderLog.NetExceptionLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.Error,
                        ex);
                    if (ex.ErrorType == NetvisorProErrorType.NetvisorProMessageErr)
                    {
                        ErrorConnection(
                            NetworkUtility.GetMethodName(),
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorLoadBalancerConnectDevice,
                                NetworkOperationBase.getVsString(this.group),
                                Resources.LoadBalancer,
                                NetworkOperationBase.getDeviceString(this.device)));
                    }
                    else if (ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErr)
                    {
                        ErrorOperation(
                            NetworkUtility.GetMethodName(),
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorLoadBalancerTroubleDevice,
                                NetworkOperationBase.getVsString(this.group),
                                ex.Message,
                                Resources.LoadBalancer,
                                NetworkOperationBase.getDeviceString(this.device)));
                    }
                    else if (ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErrMsg)
                    {
                        // CommandErrMsg uses its own resource text, with the exception message
                        // passed as the last argument after the device instead of before the load
                        // balancer label.
                        ErrorOperation(
                            NetworkUtility.GetMethodName(),
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorLoadBalancerCommand,
                                NetworkOperationBase.getVsString(this.group),
                                Resources.LoadBalancer,
                                NetworkOperationBase.getDeviceString(this.device),
                                ex.Message));
                    }
                    else
                    {
                        // Any other error type falls back to the manager trouble text also used
                        // for ConnectionException, but is reported as an operation error.
                        ErrorOperation(
                            NetworkUtility.GetMethodName(),
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorLoadBalancerTroubleManager,
                                NetworkOperationBase.getVsString(this.group),
                                ex.Message,
                                getManagerString(this.Manager)));
                    }
                }
                catch (ConnectionException ex)
                {
                    NetvisorProProviderLog.NetExceptionLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.Error,
                        ex);
                    // Connection failures to the manager are logged and reported through
                    // ErrorConnection with the group, message and manager.
                    ErrorConnection(
                        NetworkUtility.GetMethodName(),
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorLoadBalancerTroubleManager,
                            NetworkOperationBase.getVsString(this.group),
                            ex.Message,
                            getManagerString(this.Manager)));
                }
                // As in the create operation, this runs after a handled error too, unless the
                // handler throws.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                
                notifyMessage(string.Format(CultureInfo.CurrentCulture,
                    Resources.UsualDeleteVsRsBind,
                    this.group.Name, "NVP_RS_" + this.group.NetMask.ToString(), 
                    Resources.LoadBalancer, this.device.Name));
                // complete.

                NetvisorProProviderLog.EndLog(
                    NetworkUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVsRsBind, Resources.End, NetworkOperationBase.getVsString(this.group), "RealServer", Resources.LoadBalancer, NetworkOperationBase.getDeviceString(this.device)),
                    ProcessTime);


            }
            finally
            {

                // プロトコル削除
                this.DeleteProtocol();

            }
        }

        #region Public Properties

        /// <summary>
        /// ネットワーク機器を取得する。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return device; }
        }

        /// <summary>
        /// ロードバランサグループを取得する。
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get { return this.group; }
        }

        #endregion
    }
}
