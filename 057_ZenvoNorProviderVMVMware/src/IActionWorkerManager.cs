namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ActionRequestQueue クラスが実装する。
    /// ActionRequestWorker が使用する ActionRequestQueue クラスのインターフェース。
    /// </summary>
    public interface IActionWorkerManager : IRunable
    {
        /// <summary>
        /// WorkerNumber counts the workers that have registered through RegisterWorker. Each worker
        /// should unregister exactly once so the count stays accurate. WaitForActionRequest blocks
        /// until a unit is available for that worker.
        /// </summary>
        int WorkerNumber { get; }
        void RegisterWorker(IActionWorker worker);
        void UnregisterWorker(IActionWorker worker);
        IActionUnit WaitForActionRequest();
    }
}
