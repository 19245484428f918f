/*
 * Kinds of object to collect, with All as the zero value.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebCollectType
    {
        /// <summary>
        /// The other members are sequential codes 1 to 12, not bit flags, so OR-ing two of them
        /// gives another member (for example 1 | 2 gives 3).
        /// </summary>
        All = 0x00,

        Storage = 0x01,
        Switch = 0x02,
        LoadBalancer = 0x03,
        Software = 0x04,
        Scenario = 0x05,
        Script = 0x06,
        Group = 0x07,
        Machine = 0x08,
        VirtualManager = 0x09,
        Datacenter = 0x0a,
        VMServer = 0x0b,
        DeploymentManager = 0x0c,
    }
}
