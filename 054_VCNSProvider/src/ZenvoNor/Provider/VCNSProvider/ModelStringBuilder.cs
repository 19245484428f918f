namespace ZenvoNor.Provider.VCNSProvider
{
    using ZenvoNor.Model;
    using System;

    /// <summary>
    /// Convert the Model text information
    /// </summary>
    public class ModelStringBuilder
    {
        /// <summary>
        /// Returns the display name of a manager, scope or overlay setting, used in reservation log
        /// and notification messages; any other model type gives an empty string.
        /// </summary>
        public static string GetModelName(ModelBase model)
        {
            if (model is Manager)
            {
                Manager manager = model as Manager;
                return manager.HostName;
            }
            else if (model is VirtualNetworkScope)
            {
                VirtualNetworkScope scope = model as VirtualNetworkScope;
                return scope.Name;
            }
            else if (model is OverlayVlanSetting)
            {
                OverlayVlanSetting setting = model as OverlayVlanSetting;
                return setting.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the text information of the manager.
        /// </summary>
        /// <param name="manager">manager</param>
        /// <returns>Text string</returns>
        public static string GetManager(Manager manager)
        {
            if (manager == null)
            {
                // Returns the literal text "null" rather than throwing, so these helpers can be
                // used directly inside log messages.
                return "null";
            }

            // The password is deliberately left out of the manager text.
            return string.Format("Manager Name:{0} IP:{1} Type:{2} Version:{3}",
                manager.HostName, manager.IpAddress, manager.Type, manager.Version);
        }

        /// <summary>
        /// Gets the text information of the VirtualNetworkScope.
        /// </summary>
        /// <param name="scope">VirtualNetworkScope</param>
        /// <returns>Text string</returns>
        public static string GetVirtualNetworkScope(VirtualNetworkScope scope)
        {
            if (scope == null)
            {
                return "null";
            }

            return string.Format("Virtual Network Scope Name:{0}", scope.Name);
        }

        /// <summary>
        /// Gets the text information of the OverlayVlanSetting.
        /// </summary>
        /// <param name="vxlan">OverlayVlanSetting</param>
        /// <returns>Text string</returns>
        public static string GetOverlayVlanSetting(OverlayVlanSetting vxlan)
        {
            if (vxlan == null)
            {
                return "null";
            }

            // ExtendId is shown as the VXLAN ID of the overlay network.
            return string.Format("Overlay Vlan Setting Name:{0} VXLAN ID:{1}, Multicast Address:{2}",
                vxlan.Name, vxlan.ExtendId, vxlan.MulticastAddress);
        }

        /// <summary>
        /// Gets the text information of the RequestData.
        /// </summary>
        /// <param name="request">RequestData</param>
        /// <returns>Text string</returns>
        public static string GetConfigureRequest(RequestData request)
        {
            if (request == null)
            {
                return "null";
            }

            // The body is logged as it stands; the account and password held in the request are
            // not part of this text.
            return string.Format("MethodType:{0} SendUri:{1} BodyMessage:{2}",
                request.MethodType, request.SendUri, request.BodyMessage);
        }
    }
}
