/*
 * Provides static reads of Model.NetworkDevice records by identifier, by device port, by VLAN and
 * by load-balancer group. Each method passes an anonymous delegate, wrapped in a ModifyCommand, to
 * the inherited TryInvoke. The delegate validates its argument, opens a transaction from
 * Cmdb.Default, gets the NetworkDevice DAO from it and returns the DAO's result. The method then
 * casts that result with 'as', which gives null for anything of another type. No state is kept
 * between calls.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Derives from DataAccessBase over Model.NetworkDevice and NetworkDeviceCollection. The
    /// TryInvoke call used by every method here is resolved from that base.
    /// </summary>
    public class NetworkDevice : DataAccessBase<Model.NetworkDevice, ZenvoNor.Model.NetworkDeviceCollection>
    {
        #region メソッド

        #region Read

        /// <summary>
        /// 識別子を指定して、ネットワークデバイス情報を取得する。
        /// </summary>
        /// <param name="id">識別子</param>
        /// <returns>ネットワークデバイス情報</returns>
        public static Model.NetworkDevice Read(Guid id)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    // An empty Guid raises ArgumentNullException naming id before any transaction
                    // is opened; any other value is passed to dao.Read as is.
                    if (id == Guid.Empty)
                    {
                        throw new ArgumentNullException("id");
                    }

                    Model.NetworkDevice response;
                    using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.NetworkDevice dao = transaction.GetDao<ConfigurationManagement.Dao.NetworkDevice>();

                        response = dao.Read(id);
                    }
                    return response;
                }));

            return result as Model.NetworkDevice;
        }

        /// <summary>
        /// デバイス情報を指定して、デバイスに紐づくすSwitch情報の取得を行う
        /// </summary>
        /// <param name="devicePort">デバイスポート情報</param>
        /// <returns>Switch情報</returns>
        public static Model.NetworkDevice Read(Model.DevicePort devicePort)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (devicePort == null)
                    {
                        throw new ArgumentNullException("devicePort");
                    }

                    // Both a null port and one whose Identifier is Guid.Empty are rejected before
                    // the transaction opens. The second case uses ArgumentException with the
                    // NOT_APPOINT_IDENTIFIER message.
                    if (devicePort.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "devicePort.Identifier"));
                    }

                    Model.NetworkDevice response;

                    using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.NetworkDevice dao = transaction.GetDao<ConfigurationManagement.Dao.NetworkDevice>();

                        // Returns the single device the DAO associates with this port, not a
                        // collection, and passes the DAO's answer through unchanged.
                        response = dao.Read(devicePort);
                    }

                    return response;
                }));

            return result as Model.NetworkDevice;
        }

        #endregion

        #region Enumerate

        /// <summary>
        /// VLAN情報を指定して、VLANに紐づくネットワークデバイス一覧情報の取得を行う
        /// </summary>
        /// <param name="deviceVlan">VLAN情報</param>
        /// <returns>ネットワークデバイス一覧情報</returns>
        public static Model.NetworkDeviceCollection Enumerate(Model.DeviceVlan deviceVlan)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (deviceVlan == null)
                    {
                        throw new ArgumentNullException("deviceVlan");
                    }

                    if (deviceVlan.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "deviceVlan.Identifier"));
                    }

                    // The collection exists before the transaction opens, so a VLAN with no
                    // devices yields an empty collection, not null.
                    Model.NetworkDeviceCollection response = new Model.NetworkDeviceCollection();

                    using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.NetworkDevice dao = transaction.GetDao<ConfigurationManagement.Dao.NetworkDevice>();

                        // Devices are copied inside the using block so the DAO sequence is fully
                        // read before the transaction is disposed.
                        foreach (Model.NetworkDevice networkDevice in dao.Enumerate(deviceVlan))
                        {
                            response.Add(networkDevice);
                        }
                    }

                    return response;
                }));

            return result as Model.NetworkDeviceCollection;
        }

        /// <summary>
        /// ロードバランサーグループ情報を指定して、ロードバランサーグループに紐づくロードバランサー情報を取得する
        /// </summary>
        /// <param name="loadBalancerGroup">ロードバランサーグループ情報</param>
        /// <returns>ロードバランサー情報群</returns>
        public static Model.NetworkDeviceCollection Enumerate(Model.LoadBalancerGroup loadBalancerGroup)
        {
            object result = TryInvoke(new ModifyCommand(
                delegate
                {
                    if (loadBalancerGroup == null)
                    {
                        throw new ArgumentNullException("loadBalancerGroup");
                    }

                    if (loadBalancerGroup.Identifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "loadBalancerGroup.Identifier"));
                    }

                    // The same pattern applies to load-balancer groups: validate the group, then
                    // copy every device the DAO returns for it into a fresh collection while the
                    // transaction is open.
                    Model.NetworkDeviceCollection response = new Model.NetworkDeviceCollection();

                    using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.NetworkDevice dao = transaction.GetDao<ConfigurationManagement.Dao.NetworkDevice>();

                        foreach (Model.NetworkDevice networkDevice in dao.Enumerate(loadBalancerGroup))
                        {
                            response.Add(networkDevice);
                        }
                    }

                    return response;
                }));

            return result as Model.NetworkDeviceCollection;
        }

        #endregion

        #endregion
    }
}
