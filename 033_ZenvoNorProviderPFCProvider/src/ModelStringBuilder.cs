/*
 * Turns model objects and request data into one-line text for error logs. Each Get method formats
 * selected fields of one model type with string.Format. For a null argument it returns the literal
 * text "null", so a missing object shows up in the log instead of causing a failure. GetModelName
 * picks a display name by runtime type: a Manager gives its HostName, a VirtualTenantNetwork gives
 * its Name, and anything else gives an empty string.
 */
using System;

using ZenvoNor.Model;


namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// 引数情報文字列生成(エラーログ用)
    /// </summary>
    public class ModelStringBuilder
    {
        #region 操作対象名

        /// <summary>
        /// パラメタ情報取得
        /// </summary>
        public static String GetModelName(ModelBase model)
        {
            // The type tests run in order and a null model matches neither `is` test, so null and
            // other model types fall through to string.Empty.
            if (model is Manager)
            {
                Manager manager = model as Manager;
                return manager.HostName;
            }
            else if (model is VirtualTenantNetwork)
            {
                VirtualTenantNetwork vtn = model as VirtualTenantNetwork;
                return vtn.Name;
            }

            return string.Empty;
        }

        #endregion

        #region パラメタ情報取得生成

        /// <summary>
        /// パラメタ情報取得(Manager)
        /// </summary>
        public static String GetManager(Manager manager)
        {
            // string.Format writes null field values as empty text, so only a null manager needs
            // this guard. For example, HostName "h1" with a null Version gives text ending in
            // "Version:".
            if (manager == null) return "null";

            return string.Format("Manager Name:{0} IP:{1} Type:{2} Version:{3}",
                                 manager.HostName,
                                 manager.IpAddress,
                                 manager.Type,
                                 manager.Version);
        }

        /// <summary>
        /// パラメタ情報取得(Network)
        /// </summary>
        public static String GetNetwork(Network network)
        {
            if (network == null) return "null";

            // Fields appear in Name, tenant, pool order, and the label text is written exactly as
            // it stands, spelling included.
            return string.Format("Network Name:{0} Tenamt ID:{1}, ResourcePoolType:{2}", network.Name, network.TenantId, network.ResourcePoolType);
        }

        /// <summary>
        /// パラメタ情報取得(VirtualTenantNetwork)
        /// </summary>
        public static String GetVirtualTenantNetwork(VirtualTenantNetwork vtn)
        {
            if (vtn == null) return "null";

            return string.Format("Virtual Tenant Network Name:{0}", vtn.Name);
        }

        /// <summary>
        /// パラメタ情報取得(NetworkDevice)
        /// </summary>
        public static String GetNetworkDevice(NetworkDevice device)
        {
            if (device == null) return "null";

            return string.Format("Network Device Name:{0}, IP Address:{1}, SubNetmask:{2}", device.Name, device.IpAddress, device.Netmask);
        }

        /// <summary>
        /// パラメタ情報取得(LogicalDeviceInfo)
        /// </summary>
        public static String GetLogicalDeviceInfo(LogicalDeviceInfo device)
        {
            if (device == null) return "null";

            return string.Format("Logical Device Name:{0}", device.Name);
        }

        /// <summary>
        /// パラメタ情報取得(DeviceVlan)
        /// </summary>
        public static String GetDeviceVlan(DeviceVlan vlan)
        {
            if (vlan == null) return "null";

            // VlanId and ExternalId appear as whatever their ToString returns. For example, a
            // VlanId of 100 gives "VLAN ID:100".
            return string.Format("Device Vlan Name:{0}, VLAN ID:{1}, External ID:{2}", vlan.Name, vlan.VlanId, vlan.ExternalId);
        }

        /// <summary>
        /// パラメタ情報取得(DevicePort)
        /// </summary>
        public static String GetDevicePort(DevicePort port)
        {
            if (port == null) return "null";

            // Placeholders {0} to {3} map, in order, to the four arguments listed below.
            return string.Format("Device Port Name:{0}, IP Address:{1}, SubNetmask:{2}, MAC Address:{3}",
                                 port.Name,
                                 port.IpAddress,
                                 port.Netmask,
                                 port.MacAddress);
        }

        /// <summary>
        /// パラメタ情報取得(DeviceRouting)
        /// </summary>
        public static String GetDeviceRouting(DeviceRouting routing)
        {
            if (routing == null) return "null";

            // The destination address and mask come first, then the gateway, so a route reads as
            // destination/mask followed by where it is sent.
            return string.Format("Device Routing Destination:{0}, SubNetmask:{1}, Gateway:{2}",
                                 routing.DestinationAddress,
                                 routing.DestinationMask,
                                 routing.RoutingGateway);
        }

        /// <summary>
        /// パラメタ情報取得(ConfigureRequest)
        /// </summary>
        public static String GetConfigureRequest(RequestData request)
        {
            if (request == null) return "null";

            // Gives the same three values, in the same order, that PFCAdapter.SendRestRequest
            // writes to its trace log. BodyMessage is included whole, however long it is.
            return string.Format("MethodType:{0} SendUri:{1} BodyMessage:{2}", request.MethodType, request.SendUri, request.BodyMessage); 
        }

        #endregion

    }
}
