/*
 * Internal choice between replacing and modifying host network settings; replace is 0.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    enum HostNetworkChangeMode
    {
        replace,
        modify,
    }
}
