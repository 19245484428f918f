namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VM検索方針を示す定数クラスです。
    /// プログラムで使用する定数を独自に定義しています。
    /// </summary>
    public enum VmSearchConditionType
    {
        /// <summary>
        /// ラウンドロビンかつ負荷量最少を探索する。
        /// </summary>
        VmsRoundRobinWithLoad,
        /// <summary>
        /// ラウンドロビンを探索する。
        /// </summary>
        VmsRoundRobin,
        /// <summary>
        /// VM ServerのサブスキャンがVMより先に完了した場合VM Serverを探索する。
        /// VMのサブスキャンが先に完了した場合VMを探索する。
        /// </summary>
        Auto   
    }
}
