namespace ZenvoNor.Provider
{
    /// <summary>
    /// 死活監視で 1 台のマシンについて得た結果です。
    /// </summary>
    public class AliveMonitoringResult
    {
        /// <summary>
        /// 死活状態を取得または設定します。
        /// </summary>
        public AliveMonitoringStatus Status { get; set; }

        /// <summary>
        /// 停止と判断した原因を取得または設定します。
        /// </summary>
        public AliveMonitoringCause DeadCause { get; set; }

        /// <summary>
        /// 原因に添える補足メッセージを取得または設定します。
        /// </summary>
        public string SupplementalMessage { get; set; }
    }
}
