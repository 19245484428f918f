/*
 * Removes a VLAN from the manager and from the configuration database. Worker checks the VLAN and
 * its fields. Only if the manager reports a VLAN with the same name, id and type does it list that
 * VLAN's binds, pass each bound interface to ErrorOperation, and call DeleteVlan. The database
 * record is removed afterwards whether or not the VLAN was found on the manager. The protocol
 * client is released in the finally block.
 */
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
/// <summary>
    /// NetvisorPro VLAN削除を行います。
    /// </summary>
    public class DeleteVLAN : NetvisorProOperationBase
    {
        #region Private Field

        /// <summary>VLANです。</summary>
        private DeviceVlan vlan;

        #endregion

        #region Constructor

        /// <summary>
        /// 指定された <see cref="Manager"/> クラスと VLAN でVLANのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">NetvisorProプロトコルを通じて通信を行う管理対象機器です。</param>
        /// <param name="device">ネットワーク機器です。</param>
        /// <param name="vlan">VLANです。</param>
        public DeleteVLAN(Manager manager, NetworkDevice device, DeviceVlan vlan) : base(manager)
        {
            this.vlan = vlan;
        }

        #endregion

        #region Method

         /// <summary>
        /// NetvisorPro VLAN削除を行います。
        /// </summary>
        protected override void Worker()
        {
            // ProcessTime is passed by ref so StartLog can set it for EndLog to use at the end.
            NetvisorProProviderLog.StartLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVlan, Resources.Start, getVlanString(vlan), getManagerString(Manager)), ref ProcessTime);

            // NetvisorProプロトコルのクライアントインスタンスを生成します。
            CreateProtocol(Manager);
            try
            {

                // Only the VLAN is checked here, since this operation holds no device.
                CheckDeletePending(NetworkUtility.GetMethodName(), vlan);
                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                // The fields are validated before GetVlan uses the name, id and converted type.
                ThrowArgumentExceptionByVlanField(vlan);

                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

                // The finally releases the client created above on every path, including exceptions
                // from the manager or the database.
                // 削除対象VLANは存在するかをチェックします。
                if (protocol.GetVlan(vlan.Name, vlan.VlanId, ConvertVlanType(vlan.Type)).Count > 0)
                {
                    // Vlanを割り当てているポートを取得します。
                    List<VlanBind> binds = protocol.GetVlanBind(vlan.Name);
                    // Binds are looked up by VLAN name only, so bound ports on any device count.
                    // Each bound interface gets its own ErrorOperation call. If those calls
                    // return, the loop continues and DeleteVlan below still runs.
                    if (binds.Count != 0)
                    {
                        // Vlanが割り当てられているポートがある場合は削除しません。
                        foreach (VlanBind bind in binds)
                        {
                            ErrorOperation(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanDelete, getVlanString(vlan), bind.InterfaceName));
                        }
                    }

                    // VLANを削除します。
                    try
                    {
                        // The VLAN is deleted by name alone. A NetvisorProException is logged and
                        // passed to ErrorOperation with the manager details, while other
                        // exceptions go straight to the finally.
                        protocol.DeleteVlan(vlan.Name);
                    }
                    catch (NetvisorProException ex)
                    {
                        NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.None, ex);
                        ErrorOperation(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    }
                }

                // This runs even when GetVlan returned an empty list, so a database record for a
                // VLAN absent from the manager is still removed. It also runs after a caught
                // deletion failure if ErrorOperation returns.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    removeDeviceVlan(transaction, vlan);
                    transaction.Commit();
                }

                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                // The completion message uses the manager's host name.
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVlan, vlan.Name, Manager.HostName));
                NetvisorProProviderLog.EndLog(NetworkUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteVlan, Resources.End, getVlanString(vlan), getManagerString(Manager)), ProcessTime);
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
            get { return null; }
        }

        /// <summary>VLANを取得します。</summary>
        public DeviceVlan DeviceVlan
        {
            get { return vlan; }
        }

        #endregion
    }
}
