using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Sub status values the network providers give to the devices and ports they register.
    /// </summary>
    public static class ManagedSubStatusUtility
    {
        /// <summary>
        /// A newly registered element: no delete-pending mark (nor any other).
        /// </summary>
        public const ManagedSubStatus NotDeletePending = ManagedSubStatus.None;
    }
}
