namespace ZenvoNor.Provider
{
    /// <summary>
    /// システム要求の種類を表す列挙子です。
    /// </summary>
    public enum ReconstructionRequestType
    {
        /// <summary>
        /// 機器が新たに追加されたシステム要求を表します。
        /// </summary>
        Add,
        /// <summary>
        /// 機器が除去されたシステム要求を表します。
        /// </summary>
        Remove,
        /// <summary>
        /// 機器が設定変更されたシステム要求を表します。
        /// </summary>
        Modify,
    }
}
