/*
 * Reports whether a distributed switch uplink port policy is absent or lists no uplink port names,
 * treating a null array and an empty one alike.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    internal class DVSNameArrayUplinkPortPolicyObject
    {
        internal static bool IsNullOrEmpry(VimApi.DVSNameArrayUplinkPortPolicy policy)
        {
            if (policy == null
                || policy.uplinkPortName == null || policy.uplinkPortName.Length == 0)
            {
                return true;
            }
            return false;
        }
    }
}
