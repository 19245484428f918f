/*
 * Start/stop contract with a StopRequested flag; IActionWorkerManager and IActionRequestReceiver
 * extend it.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    public interface IRunable
    {
        bool StopRequested { get; }
        void Start();
        void Stop();
    }
}
