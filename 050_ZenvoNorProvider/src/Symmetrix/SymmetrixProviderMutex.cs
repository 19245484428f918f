namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// ストレージプロバイダのMutexクラス
    /// </summary>
    internal static class SymmetrixProviderMutex
    {
        /// <summary>
        /// 論理パス接続・切断API用：切断後の確認を行うスレッドが複数生成しないようにロックを行う
        /// </summary>
        internal static object collect = new object();
    }
}
