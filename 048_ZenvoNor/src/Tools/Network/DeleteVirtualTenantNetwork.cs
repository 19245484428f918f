/*
 * Deletes a virtual tenant network, or one bridge or router inside it, identified by a
 * slash-separated path. ParseParams splits the single positional argument into path segments and
 * stores the optional controller name. Invoke takes its network list either from all networks or
 * from those of one ProgrammableFlow controller, then finds the network named by the first
 * segment. It either deletes that whole network or searches its bridges and routers for the last
 * segment and deletes the match. All name matches ignore case using the current culture.
 */
namespace ZenvoNor.Tools.Network {
    using Manager = ZenvoNor.Model.Manager;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;

    /// <summary>
    /// テナントネットワーク削除コマンドクラス。
    /// </summary>
    [CommandAttribute("virtualnetwork delete", Help = "COMMANDDeleteVirtualNetwork", Description = "TargetDeleteVirtualNetwork")]
    [CommandAttribute("delete virtualnetwork", Alias = "virtualnetwork delete")]
    [CommandConstantsAttribute(MinParamNumber = 1, MaxParamNumber = 3,
        Options = new string[] {"-controller" })]
    internal class DeleteVirtualTenantNetwork : CommandBase {
        private const string PARAM_TARGETPATH = "TargetPath";
        private const string OPTION_CONTROLLER = "-controller";

        // Index 0 is the tenant network name and the last index is the bridge or router name; any
        // segments in between are not read.
        private string[] TargetPath;
        // Null when -controller is omitted, which makes Invoke search every tenant network.
        private string ControllerName; 
        
        protected override bool ParseParams(string[] args) {
            if (this.CommandParams.Length != 1) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // Backslashes are converted to slashes first, so "net1\br1" and "net1/br1" both give
            // ["net1", "br1"].
            this.TargetPath = this.CommandParams[0].Replace("\\", "/").Split('/');
            if (this.TargetPath.Length == 0) {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", PARAM_TARGETPATH);
                return false;
            }
            if (this.OptionParamTable.ContainsKey(OPTION_CONTROLLER)) {
                if (this.OptionParamTable[OPTION_CONTROLLER].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Option", OPTION_CONTROLLER);
                    return false;
                }

                this.ControllerName = this.OptionParamTable[OPTION_CONTROLLER][0];
            }

            return true;
        }

        protected override string Invoke() {
            // Logger.CompleteMessage is reached only if none of the lookups below throws.
            Logger.StartMessage();
            List<VirtualTenantNetworkInfo> list;
            if (string.IsNullOrEmpty(this.ControllerName)) {
                list = new List<VirtualTenantNetworkInfo>(Context.Instance.Proxy.EnumerateVirtualTenantNetworkInfo());
            } else {
                list = this.GetNetworkInfoByController(this.ControllerName);
            }

            // The first network whose name matches the first segment is used.
            VirtualTenantNetworkInfo virtualTenantNetworkInfo = list.Find(delegate (VirtualTenantNetworkInfo info) {
                return string.Equals(info.VirtualTenantNetwork.Name, this.TargetPath[0], StringComparison.CurrentCultureIgnoreCase);
            });

            if (virtualTenantNetworkInfo == null) {
                throw new ArgumentException(string.Format(Resource.NotFound, PARAM_TARGETPATH, this.TargetPath[0]));
            }

            string retVal = string.Empty;
            // A single segment deletes the network itself, with node type TenantNetwork.
            if (this.TargetPath.Length == 1) {
                retVal = Context.Instance.Proxy.DeleteVirtualTenantNetwork(new Guid[] { virtualTenantNetworkInfo.VirtualTenantNetwork.Identifier }, NetworkNodeType.TenantNetwork);
            } else {
                NetworkDevice device = this.SearchTargetDevice(virtualTenantNetworkInfo, this.TargetPath[this.TargetPath.Length-1]);
                if (device == null) {
                    throw new ArgumentException(string.Format(Resource.NotFound, PARAM_TARGETPATH, this.TargetPath[this.TargetPath.Length - 1]));
                }

                // The node type follows the device that was found: Router for a router and Switch
                // for anything else, which covers bridges.
                retVal = Context.Instance.Proxy.DeleteVirtualTenantNetwork(new Guid[] { device.Identifier }, device.Type == NetworkDeviceType.Router ? NetworkNodeType.Router : NetworkNodeType.Switch);
            }

            Logger.CompleteMessage();
            return retVal;
        }

        // The given name can match either the controller's host name or the text form of its IP
        // address. If nothing matches, the command fails before any network is read.
        private List<VirtualTenantNetworkInfo> GetNetworkInfoByController(string name) {
            ManagerCollection controllers = Context.Instance.Proxy.EnumerateManagerByType(ManagerType.ProgrammableFlowController);
            Manager controller = controllers.Find(delegate (Manager manager) {
                return string.Equals(manager.HostName, name, StringComparison.CurrentCultureIgnoreCase) || string.Equals(manager.IpAddress.ToString(), name, StringComparison.CurrentCultureIgnoreCase);
            });
            if (controller == null) {
                throw new ArgumentException(string.Format(Resource.NotFound, OPTION_CONTROLLER, name));
            }

            return new List<VirtualTenantNetworkInfo>( Context.Instance.Proxy.EnumerateVirtualTenantNetworkInfoByControllerId(controller.Identifier));
        }

        // Bridges are searched before routers, so when a bridge and a router share a name the
        // bridge is returned. Null means neither list matched.
        private NetworkDevice SearchTargetDevice(VirtualTenantNetworkInfo networkInfo, string targetName) {
            foreach (VirtualBridgeInfo info in networkInfo.VirtualBridgeList) {
                if (string.Equals(info.Bridge.Name, targetName, StringComparison.CurrentCultureIgnoreCase)) {
                    return info.Bridge;
                }
            }
            foreach (VirtualRouterInfo info in networkInfo.VirtualRouterList) {
                if (string.Equals(info.Router.Name, targetName, StringComparison.CurrentCultureIgnoreCase)) {
                    return info.Router;
                }
            }

            return null;
        }
    }
}
