/*
 * Internal counterpart of PortGroupConnecteeType with identical member names and values, host
 * being 0.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ポートグループを列挙
    /// </summary>
    enum PortGroupType
    {
        host,
        systemManagement,
        unknown,
        virtualMachine,
    }
}
