namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ActionRequestWorker クラスが実装する。
    /// ワーカースレッドから操作を行うためのインターフェース。
    /// </summary>
    public interface IActionWorker
    {
        /// <summary>
        /// 自身のIActionWorkerManagerへの参照を返す。
        /// </summary>
        IActionWorkerManager Manager { get; }
        /// <summary>
        /// ワーカースレッドを起動する。
        /// </summary>
        void StartUp();
        /// <summary>
        /// ワーカースレッドをシャットダウン要求にする。
        /// 既存のActionUnitを実行し終わるまで終わらないので、注意。
        /// </summary>
        void ShutdownRequest();
        /// <summary>
        /// ワーカースレッドの電源を落とす。
        /// </summary>
        void PowerOff();
    }
}
