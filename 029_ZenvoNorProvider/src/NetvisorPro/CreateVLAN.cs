/*
 * Creates one VLAN on the network device through the manager's protocol and then records it in the
 * CMDB. The whole sequence runs under CreateLockInstance, so operations that share that lock
 * object cannot interleave their duplicate check and create. Inside the lock, the VLAN is
 * validated and checked for duplicates. The device is then asked whether a VLAN with the same
 * name, ID and type exists, and one is created only if not. Finally the CMDB record is committed
 * and a notice is sent, and the protocol opened at the start is released in a finally block.
 */
using System;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// VLANの新規追加クラスです。
    /// </summary>
    public class CreateVLAN : NetvisorProOperationBase
    {

        /// <summary>
        /// The only input kept; the device passed to the constructor is not stored, and
        /// NetworkDevice returns null.
        /// </summary>
        private DeviceVlan vlan;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">VLANの管理サーバ。</param>
        /// <param name="device">ネットワーク機器。</param>
        /// <param name="vlan">VLAN。</param>
        public CreateVLAN(Manager manager, NetworkDevice device, DeviceVlan vlan)
            : base(manager)
        {
            this.vlan = vlan;
        }

        /// <summary>
        /// VLANを作成する。
        /// </summary>
        protected override void Worker()
        {
            // 排他
            lock (CreateLockInstance)
            {
                // Holding the lock over both the check and the create keeps two callers from both
                // passing the duplicate check before either records the VLAN.
                this.CreateVlanData();
            }
        }

        /// <summary>
        /// VlanDataを作成する。
        /// </summary>
        private void CreateVlanData()
        {
            // ProcessTime is passed by reference so the start log can set it for the end log
            // below.
            NetvisorProProviderLog.StartLog(
                 NetworkUtility.GetMethodName(),
                 string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVlan, Resources.Start, NetworkOperationBase.getVlanString(this.vlan), getManagerString(this.Manager)),
                 ref ProcessTime);

            // プロトコル作成
            this.CreateProtocol(this.Manager);
            // The try begins after CreateProtocol, so DeleteProtocol in finally runs only once a
            // protocol has been created.
            try
            {
                SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

                ThrowArgumentExceptionByVlanField(this.vlan);

                // The duplicate check runs only after the field check, and with null as its second
                // argument.
                ThrowOperationExceptionByDoubleVlan(this.vlan, null);

                SetProgressPercentage(NetworkUtility.GetMethodName(), 50);
                try
                {

                    // When the device already has a VLAN with this name, ID and converted type,
                    // the create is skipped, yet the CMDB record below is still written.
                    if (protocol.GetVlan(this.vlan.Name, this.vlan.VlanId, ConvertVlanType(this.vlan.Type)).Count == 0)
                    {
                        protocol.CreateVlan(this.vlan.Name, this.vlan.VlanId, ConvertVlanType(this.vlan.Type), null);
                    }
                }
                catch (Exception ex)
                {

                    // Any failure of the lookup or the create is logged at Error level and then
                    // reported through ErrorOperation, with the VLAN, the exception message and
                    // the manager.
                    NetvisorProProviderLog.NetExceptionLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.Error,
                        ex);
                    ErrorOperation(
                        NetworkUtility.GetMethodName(),
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(this.vlan),
                            ex.Message,
                            getManagerString(this.Manager)));

                }

                // The commit is reached only if createDeviceVlan returns; an exception leaves the
                // transaction uncommitted.
                using (var trans = Cmdb.Default.GetTransaction())
                {
                    createDeviceVlan(trans, this.Manager, this.vlan);
                    trans.Commit();
                }
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                // The success notice names the VLAN and the manager host, and is sent only after
                // the CMDB commit.
                notifyMessage(string.Format(CultureInfo.CurrentCulture,
                    Resources.UsualCreateVlan, this.vlan.Name, this.Manager.HostName));

                NetvisorProProviderLog.EndLog(
                    NetworkUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateVlan, Resources.End, NetworkOperationBase.getVlanString(this.vlan), getManagerString(this.Manager)),
                    this.ProcessTime);

            }
            finally
            {

                DeleteProtocol();

            }
        }

        #region Public Properties
        /// <summary>
        /// このプロパティは、固定で null を返却します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return null; }
        }

        /// <summary>
        /// VLANを取得します。
        /// </summary>
        public DeviceVlan DeviceVlan
        {
            get { return this.vlan; }
        }
        #endregion

    }
}
