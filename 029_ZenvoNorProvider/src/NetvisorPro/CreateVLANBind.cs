/*
 * Binds a VLAN to a switch port through the manager's protocol client, and mirrors the result in
 * the configuration database. Worker creates the client and checks the device and VLAN. It then
 * calls CreateVlan under a lock so the VLAN exists both on the manager and in the database. After
 * that it creates the bind if the check allows, stores the port–VLAN relation, and reads the binds
 * back to decide whether to apply them. Each database write uses its own committed transaction.
 * The stored status moves from Unknown to CreatePending to Create, or to Error when the protocol
 * throws. The finally block releases the client.
 */
using System;
using SystemProvisioning = ZenvoNor;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// NetvisorPro VLAN割り当てを行います。
    /// </summary>
    public class CreateVLANBind : NetvisorProOperationBase, ICreateVLANBind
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
        /// 指定された <see cref="Manager"/> クラスとネットワーク機器、VLAN、ポートでVLAN割り当てのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">NetvisorProプロトコルを通じて通信を行う管理対象機器です。</param>
        /// <param name="device">ネットワーク機器です。</param>
        /// <param name="vlan">VLANです。</param>
        /// <param name="port">ポートです。</param>
        public CreateVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port) : base(manager)
        {
            // These fields are read by Worker and by the properties. CreateVlan later replaces
            // vlan with the matching database record.
            this.device = device;
            this.vlan = vlan;
            this.port = port;
        }

        #endregion

        #region Method

        /// <summary>
        /// NetvisorPro VLAN割り当てを行います。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime is passed by ref so StartLog can set it. EndLog receives that value at
            // the end of Worker.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVlanBind, Resources.Start, getVlanString(vlan), Resources.Switch, getDeviceString(device), getPortString(port)), ref ProcessTime);
            // The client is created before the try block. The finally block releases it once
            // Worker has passed this point.
            CreateProtocol(Manager);
            try
            {

            
                // Here the device is checked with DLevel.None, while DeleteVLANBind uses
                // DLevel.Error for the same check.
                CheckDeletePending(NetworkUtility.GetMethodName(), device, DLevel.None);
                CheckDeletePending(NetworkUtility.GetMethodName(), vlan);

                // Progress goes to 25 after the pending checks, 50 after field validation and 100
                // at the end.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // The VLAN fields are validated before any protocol call uses vlan.Name, VlanId or
                // Type.
                ThrowArgumentExceptionByVlanField(vlan);

                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                // CreateVlan, CreateVlanBind, ApplyVlanBind
                lock (CreateLockInstance)
                {
                    // The lock wraps the look-up-then-create in CreateVlan. Workers sharing this
                    // lock object therefore cannot both find no matching VLAN and both create it.
                    CreateVlan();
                }

                // Only NetvisorProException and ConnectionException are caught here. Any other
                // exception goes straight to the outer finally.
                try
                {
                    ThrowOperationExceptionByApplyVlanBind(device, vlan, port);
                    // CreateVlanBind is sent only when the check returns true. When it returns
                    // false, the relation, read-back and apply steps below still run.
                    if (ThrowOperationExceptionByCreateVlanBind(device, vlan, port))
                    {
                        protocol.CreateVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name, port.TagType);
                    }

                    // The relation is stored with status Unknown, and the port is updated in one
                    // transaction before the manager is queried. The link therefore exists in the
                    // database even if the apply step fails later.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.DevicePort deviceportDao = transaction.GetDao<ConfigurationManagement.Dao.DevicePort>();
                        connectDeviceVlanRalation(transaction, vlan, port, SystemProvisioning.BindStatus.Unknown);
                        deviceportDao.Update(port);
                        transaction.Commit();
                    }

                    // The binds are filtered by VLAN name, device IP, port name and tag type. If
                    // the list is empty, no status write or apply happens, and the stored status
                    // stays Unknown from the relation step.
                    List<VlanBind> binds = protocol.GetVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name, port.TagType.ToString());
                    foreach (VlanBind bind in binds)
                    {
                        NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Debug, string.Format("VlanBind [VlanName={0}, InterfaceName={1}, IpAddress={2}, Status={3}, Tag={4}]", bind.VlanName, bind.InterfaceName, bind.IpAddress, bind.Status, bind.Tag));

                        SystemProvisioning.BindStatus status = ConvertBindStatus(bind.Status);
                        // A bind that is already pending on the manager is left alone. Its pending
                        // status is copied to the database and an Info message is sent, without
                        // calling ApplyVlanBind.
                        if (status == SystemProvisioning.BindStatus.CreatePending || status == SystemProvisioning.BindStatus.DeletePending)
                        {
                            using (Transaction transaction = Cmdb.Default.GetTransaction())
                            {
                                updateBindStatus(transaction, vlan, port, status);
                                transaction.Commit();
                            }

                            string message = string.Format(Resources.SkipCreateVlanBind, getVlanString(vlan), getDeviceString(device), port.Name);
                            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Info, message);
                            notifyMessage(EventHistoryLevel.Info, message);
                        }
                        else
                        {
                            // An Error bind is logged as a warning but notified at Info level. It
                            // then falls through to a re-apply, because Error is not Create.
                            if (status == SystemProvisioning.BindStatus.Error)
                            {
                                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningApplyVlanBind, getVlanString(vlan), getDeviceString(device), port.Name);
                                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.Warning, message);
                                notifyMessage(EventHistoryLevel.Info, message);
                            }

                            // For example, status Unknown writes CreatePending, calls
                            // ApplyVlanBind, then writes Create. Status Create skips straight to
                            // writing Create. If ApplyVlanBind throws NetvisorProException, the
                            // catch below overwrites CreatePending with Error.
                            if (status != SystemProvisioning.BindStatus.Create)
                            {
                                using (Transaction transaction = Cmdb.Default.GetTransaction())
                                {
                                    updateBindStatus(transaction, vlan, port, SystemProvisioning.BindStatus.CreatePending);
                                    transaction.Commit();
                                }
                                protocol.ApplyVlanBind(vlan.Name, device.IpAddress.ToString(), port.Name, port.TagType);
                            }

                            // This runs for every non-pending bind, including ones already Create,
                            // so the stored status ends at Create.
                            using (Transaction transaction = Cmdb.Default.GetTransaction())
                            {
                                updateBindStatus(transaction, vlan, port, SystemProvisioning.BindStatus.Create);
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
                    // Connection failures do not touch the stored bind status. It stays at the
                    // last committed value, for example CreatePending if the connection dropped
                    // during the apply call.
                    NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.None, ce);
                    ErrorConnection(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ce.Message, getManagerString(Manager)));
                }

                // The progress update and completion message follow the catch blocks. They run
                // when a handler returns without throwing.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateVlanBind, vlan.Name, Resources.Switch, device.Name, port.Name));
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVlanBind, Resources.End, getVlanString(vlan), Resources.Switch, getDeviceString(device), getPortString(port)), ProcessTime);
            }
            finally
            {
                // NetvisorProプロトコルのクライアントインスタンスを削除します。
                DeleteProtocol();
            }
        }

        /// <summary>
        /// Looks up the VLAN on the manager by name, id and converted type, and creates it only
        /// when none matches. Protocol errors are logged and passed to ErrorOperation. The database
        /// steps below come after the catch and run whenever ErrorOperation returns.
        /// </summary>
        private void CreateVlan()
        {
            try
            {
                List<Vlan> vlans = protocol.GetVlan(vlan.Name, vlan.VlanId, ConvertVlanType(vlan.Type));
                if (vlans.Count == 0)
                {
                    protocol.CreateVlan(vlan.Name, vlan.VlanId, ConvertVlanType(vlan.Type), null);
                }
            }
            catch (Exception e)
            {
                NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.None, e);
                ErrorOperation(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), e.Message, getManagerString(Manager)));
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The record is created only when this Manager's device VLANs lack a match. Commit
                // sits inside the if, so nothing is committed when a match is found.
                if (!containsDeviceVlan(vlan.Name, vlan.VlanId, vlan.Type, getDeviceVlans(transaction, Manager)))
                {
                    createDeviceVlan(transaction, Manager, vlan);
                    transaction.Commit();
                }
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The vlan field is replaced by the stored record with the same name, id and type,
                // so the later bind calls and the DeviceVlan property use that record. Its
                // delete-pending flag is then cleared.
                vlan = getDeviceVlan(vlan.Name, vlan.VlanId, vlan.Type, getDeviceVlans(transaction, Manager));
                changeDeletePending(transaction, vlan, false);
                transaction.Commit();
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
            // After Worker has run, this returns the record set by CreateVlan, which may be a
            // different object from the constructor argument.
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
