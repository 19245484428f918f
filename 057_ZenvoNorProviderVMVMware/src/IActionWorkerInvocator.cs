/*
 * Worker pool settings: minimum, maximum and keep-alive values, plus Initialize taking an
 * IActionWorkerManager and Update taking that manager with an IActionRequestOwner.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    public interface IActionWorkerInvocator
    {
        int MinWorkerNumber { get; }
        int MaxWorkerNumber { get; }
        int WorkerKeepAliveTime { get; }
        void Initialize(IActionWorkerManager manager);
        void Update(IActionWorkerManager manager, IActionRequestOwner request);
    }
}
