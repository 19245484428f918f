namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// 対象チェーン
    /// </summary>
    public enum ChainType
    {
        /// <summary>
        /// Zero is the default for an unset ChainType field, so None marks a rule whose chain was
        /// never chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// フォワード
        /// </summary>
        Forward = 1,
        /// <summary>
        /// 受信
        /// </summary>
        Input = 2,
        /// <summary>
        /// 送信
        /// </summary>
        Output = 3,
        /// <summary>
        /// 事前ルーティング
        /// </summary>
        Prerouting = 4,
        /// <summary>
        /// 事後ルーティング
        /// </summary>
        Postrouting = 5,
    }
}
