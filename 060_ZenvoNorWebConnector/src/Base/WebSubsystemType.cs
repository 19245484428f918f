/*
 * Subsystem codes grouped by kind, with non-sequential values; zero is Unknown.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebSubsystemType : int
    {
        Unknown = 0,

        DeploymentManager = 1,
        NetvisorPro = 9,
        SoftwareLoadBalancer = 24,
        PFlowController = 28,
        vCloudNetworkingAndSecurity = 29,

        /// <summary>
        /// The storage codes are 13 to 15, 25 and 26, so a new entry needs a value that is unused
        /// across the whole enum.
        /// </summary>
        iStorage = 13,
        NetApp = 25,
        EMC_CLARiX = 15,
        EMC_Symmetrix = 14,
        SMIS = 26,

        vCenterServer = 3,
        ESXManager = 16,
        ESXHost = 4,

        HyperVCluster = 20,
        HyperVManager = 17,
        HyperVHost = 18,

        KVMManager = 22,
        KVMHost = 23,

        XenServerPoolMaster = 10,
        XenServerHost = 11,
    }
}
