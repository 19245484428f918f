namespace ZenvoNor
{
    /// <summary>
    /// Read-only job view. RequestStatus is typed RequestType, not the RequestStatus flags enum, so
    /// it holds a request kind, never lifecycle bits.
    /// </summary>
    public interface IJob
    {
        /// <summary>
        /// 同期(Sync)フラグ
        /// </summary>
        bool IsSync { get; }
        /// <summary>
        /// JOB ID
        /// </summary>
        string JobId { get; }
        /// <summary>
        /// 現在のJOB ID(子jobIdが割り当てられているとき、子 jobIdとなる)
        /// </summary>
        string CurrentJobID { get; }
        /// <summary>
        /// リクエスト種別
        /// </summary>
        RequestType RequestStatus { get; }
    }
}
