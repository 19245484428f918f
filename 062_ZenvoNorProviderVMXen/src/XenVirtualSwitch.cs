/*
 * Converts a XenServer network into a virtual switch model carrying one VLAN entry. Session and
 * ApiCache overloads obtain a factory and delegate to the factory overload; the cache variant
 * releases the cache in finally, even if conversion throws.
 */
using ZenvoNor.Model;
using XenAPI;
using ZenvoNor.Provider.VM.Xen;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenVirtualSwitch : VirtualSwitchStructure
    {
        private XenVirtualSwitch(NetworkDevice model)
            : base(model)
        {
        }

        internal static XenVirtualSwitch Convert(Session session, XenAPI.Network network)
        {
            Logger.TraceAll.Log("start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return Convert(factory, network);
        }

        internal static XenVirtualSwitch Convert(ApiCache cache, XenAPI.Network network)
        {
            Logger.TraceAll.Log("start");

            try
            {
                XenApiFactory factory = XenApiFactory.GetInstance(cache);
                return Convert(factory, network);
            }
            finally
            {
                XenApiFactory.Releace(cache);
            }
        }

        internal static XenVirtualSwitch Convert(XenApiFactory factory, XenAPI.Network network)
        {
            // DeviceVlan
            System.Collections.Generic.List<PIF> pifs = factory.PIF.GetApiList(network);

            // The network becomes the switch model, and all PIFs fetched for this network go into
            // a single DeviceVlan conversion.
            XenVirtualSwitch switchs = new XenVirtualSwitch(Converter.ToNetworkDevice(network));
            switchs.DeviceVlanCollection.Add(XenDeviceVlan.Convert(network, pifs));

            Logger.TraceAll.Log("Uuid [" + switchs.Model.Uuid + "]\n");
            Logger.Debug.Log("Name [" + switchs.Model.Name + "]\n");
            return switchs;
        }
    }
}
