/*
 * Unbinds a VLAN from a switch port in two passes over the binds the manager reports, then drops
 * the relation in the configuration database. The first pass moves each non-pending bind through
 * DeletePending, CancelVlanBind and Unknown in the database, or to Error when the protocol throws.
 * The second pass reads the binds again and calls DeleteVlanBind for those now Unknown or Error,
 * skipping pending ones. Each pass has its own catch blocks, so a failure in the first pass still
 * lets the second run if the handlers return. The relation removal and ReleseVlanTag follow both
 * passes, and the client is released in the finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using SystemProvisioning = ZenvoNor;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.Provider.NetvisorPro;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// NetvisorPro VLAN割り当て解除を行います。
    /// </summary>
    public class DeleteVLANBind : NetvisorProOperationBase, IDeleteVLANBind
    {

        #region Private Field

        /// <summary>ネットワーク機器です。</summary>
        private NetworkDevice device;

        /// <summary>VLANです。</summary>
        private DeviceVlan vlan;

        /// <summary>ポートです。</summary>
        private DevicePort port;

        #endregion

        #region Constructor

        /// <summary>
        /// 指定された <see cref="Manager"/> クラスとネットワーク機器、VLAN、ポートでVLAN割り当て解除のインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">NetvisorProプロトコルを通じて通信を行う管理対象機器です。</param>
        /// <param name="device">ネットワーク機器です。</param>
        /// <param name="vlan">VLANです。</param>
        /// <param name="port">ポートです。</param>
        public DeleteVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port) : base(manager)
        {
            // These fields are set once and read by Worker and the read-only properties.
            this.device = device;
            this.vlan = vlan;
            this.port = port;
        }

        #endregion

        #region Method

        /// <summary>
        /// NetvisorPro VLAN割り当て解除を行います。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime is passed by ref so StartLog can set it for EndLog at the end of Worker.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVlanBind, Resources.Start, getVlanString(vlan), Resources.Switch, getDeviceString(device), getPortString(port)), ref ProcessTime);
           
            // NetvisorProプロトコルのクライアントインスタンスを生成します。
            CreateProtocol(Manager);
            try
            {

            
                // The device is checked with DLevel.Error here, while CreateVLANBind uses
                // DLevel.None.
                CheckDeletePending(NetworkUtility.GetMethodName(), device, DLevel.Error);
                CheckDeletePending(NetworkUtility.GetMethodName(), vlan);

                // Progress goes to 25 after the pending checks, 50 after field validation and 100
                // at the end.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                ThrowArgumentExceptionByVlanField(vlan);

                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                try
                {
                    // port情報からVlanBindを取得し、削除する
                    List<VlanBind> binds = protocol.GetVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name);
                    // The binds are queried by VLAN name, device IP and port name, without the tag
                    // type that CreateVLANBind's read-back adds. An empty list skips every status
                    // write in this pass.
                    foreach (VlanBind bind in binds)
                    {
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, string.Format("VlanBind [VlanName={0}, InterfaceName={1}, IpAddress={2}, Status={3}, Tag={4}]", bind.VlanName, bind.InterfaceName, bind.IpAddress, bind.Status, bind.Tag));
                        SystemProvisioning.BindStatus status = ConvertBindStatus(bind.Status);
                        // A bind already pending on the manager keeps that status in the database
                        // and gets a skip message. The message is logged at Error level but
                        // notified at Info.
                        if (status == SystemProvisioning.BindStatus.CreatePending || status == SystemProvisioning.BindStatus.DeletePending)
                        {
                            using (Transaction transaction = Cmdb.Default.GetTransaction())
                            {
                                updateBindStatus(transaction, vlan, port, status);
                                transaction.Commit();
                            }

                            string message = string.Format(Resources.SkipCancelVlanBind, getVlanString(vlan), getDeviceString(device), port.Name);
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Error, message);
                            notifyMessage(EventHistoryLevel.Info, message);
                        }
                        else
                        {
                            // An Error bind is warned about, then still cancelled below, because
                            // Error is not Unknown.
                            if (status == SystemProvisioning.BindStatus.Error)
                            {
                                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningCancelVlanBind, getVlanString(vlan), getDeviceString(device), port.Name);
                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Warning, message);
                                notifyMessage(EventHistoryLevel.Info, message);
                            }

                            // For example, status Create writes DeletePending, calls
                            // CancelVlanBind, then writes Unknown. Status Unknown only writes
                            // Unknown. If the cancel throws NetvisorProException, the catch
                            // replaces DeletePending with Error.
                            if (status != SystemProvisioning.BindStatus.Unknown)
                            {
                                using (Transaction transaction = Cmdb.Default.GetTransaction())
                                {
                                    updateBindStatus(transaction, vlan, port, SystemProvisioning.BindStatus.DeletePending);
                                    transaction.Commit();
                                }
                                protocol.CancelVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name, port.TagType);
                            }

                            // This runs for every non-pending bind, so the stored status ends at
                            // Unknown after a successful cancel.
                            using (Transaction transaction = Cmdb.Default.GetTransaction())
                            {
                                updateBindStatus(transaction, vlan, port, SystemProvisioning.BindStatus.Unknown);
                                transaction.Commit();
                            }
                        }
                    }
                }
                catch (NetvisorProException ex)
                {
                    // Error is committed before the handler is called, so it persists whatever the
                    // handler does next.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        updateBindStatus(transaction, vlan, port, SystemProvisioning.BindStatus.Error);
                        transaction.Commit();
                    }
                    NetvisorProException(NetworkUtility.GetMethodName(), device, vlan, ex);
                }
                catch (ConnectionException ce)
                {
                    // A connection failure leaves the stored status at its last committed value,
                    // for example DeletePending if the connection dropped during the cancel.
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.None, ce);
                    ErrorConnection(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ce.Message, getManagerString(Manager)));
                }

                try
                {                    //ポートに紐づくVlan設定を削除します。保留中の場合はスルー対象。
                    // The binds are read again so each status reflects the cancel above. Unknown
                    // or Error leads to DeleteVlanBind, pending statuses are skipped, and a bind
                    // still reported as Create matches neither branch and is left alone.
                    List<VlanBind> binds = protocol.GetVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name);
                    foreach (VlanBind bind in binds)
                    {
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, string.Format("VlanBind [VlanName={0}, InterfaceName={1}, IpAddress={2}, Status={3}, Tag={4}]", bind.VlanName, bind.InterfaceName, bind.IpAddress, bind.Status, bind.Tag));
                        SystemProvisioning.BindStatus status = ConvertBindStatus(bind.Status);
                        if (status == SystemProvisioning.BindStatus.Unknown || status == SystemProvisioning.BindStatus.Error)
                        {
                            // Unlike the cancel step and the apply step in CreateVLANBind, this
                            // call passes the port's tag type.
                            protocol.DeleteVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name, port.TagType);
                            
                        }else if (status == SystemProvisioning.BindStatus.DeletePending || status == SystemProvisioning.BindStatus.CreatePending)
                        {
                            string message = string.Format(Resources.SkipDeleteVlanBind, getVlanString(vlan), getDeviceString(device), port.Name);
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Error, message);
                            notifyMessage(EventHistoryLevel.Info, message);
                        }
                    }
                }
                catch (NetvisorProException ex)
                {
                    // Unlike the first pass, no Error status is written to the database before
                    // this handler.
                    NetvisorProException(NetworkUtility.GetMethodName(), device, vlan, ex);
                }
                catch (ConnectionException ce)
                {
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.None, ce);
                    ErrorConnection(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ce.Message, getManagerString(Manager)));
                }

                // The relation is removed after both passes, including when both bind lists were
                // empty, as long as the handlers above returned.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    disconnectDeviceVlanRalation(transaction, vlan, port);
                    transaction.Commit();
                }

                ReleseVlanTag(port);
                
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVlanBind, vlan.Name, Resources.Switch, device.Name, port.Name));
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVlanBind, Resources.End, getVlanString(vlan), Resources.Switch, getDeviceString(device), getPortString(port)), ProcessTime);
            }
            finally
            {
                // NetvisorProプロトコルのクライアントインスタンスを削除します。
                DeleteProtocol();
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// ネットワーク機器を取得します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return device; }
        }

        /// <summary>VLANを取得します。</summary>
        public DeviceVlan DeviceVlan
        {
            get { return vlan; }
        }

        /// <summary>ポートを取得します。</summary>
        public DevicePort DevicePort
        {
            get { return port; }
        }

        #endregion
    }
}
