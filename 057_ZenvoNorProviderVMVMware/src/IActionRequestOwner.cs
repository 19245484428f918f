/*
 * Base contract with RequestNumber and Clear, extended by both the provider and receiver
 * interfaces.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    public interface IActionRequestOwner
    {
        int RequestNumber { get; }
        void Clear();
    }
}
