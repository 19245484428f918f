/*
 * Switch kinds (physical, virtual or distributed virtual), with zero as Unknown.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebSwitchType
    {
        Unknown = 0x00,
        PhysicalSwitch = 0x01,
        VirtualSwitch = 0x02,
        DistributedVirtualSwitch = 0x03,
    }
}
