// Define: the DPM provider's constants. Not in the tree; written from its callers
// (WinlinuxDpmProvider.RefreshMachines), with only the members they read.
namespace ZenvoNor.Provider.DpmProvider
{
    internal static class Define
    {
        /// <summary>Error codes of the deployment manager's library (DpmTgtData.ErrCode).</summary>
        internal enum DpmErrCode : uint
        {
            DPM_SUCCESS = 0,
            // Not one of the connection errors that Utility.IsConnectedError lists.
            DPM_E_NO_EXIST_MAC = 7101,
        }

        /// <summary>Machine kinds that the manager's refresh looks at (Machine.Type bits).</summary>
        internal const MachineType Host = MachineType.Server;
        internal const MachineType Agent = MachineType.WINLINUX_MANAGED;
        internal const MachineType Fortigate = MachineType.NETWORK_DEVICE;
    }
}
