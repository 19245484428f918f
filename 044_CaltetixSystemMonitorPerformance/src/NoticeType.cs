namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 通報の種別
    /// </summary>
    public enum NoticeType
    {
        /// <summary>
        /// サーバ
        /// </summary>
        Server = 0,
        /// <summary>
        /// サーバグループ
        /// </summary>
        ServerGroup = 1,
        /// <summary>
        /// VM Host過負荷
        /// </summary>
        VMHostHigh = 2,
        /// <summary>
        /// VM Host低負荷
        /// </summary>
        VMHostLow = 3,
        /// <summary>
        /// その他
        /// </summary>
        Other = 9,
        /// <summary>
        /// Lowerの警告回復
        /// </summary>
        LowerWarningRecovery = 10,
        /// <summary>
        /// Lowerの警告発生
        /// </summary>
        LowerWarningExceeded = 11,
        /// <summary>
        /// Lowerのエラー回復
        /// </summary>
        LowerErrorRecovery = 12,
        /// <summary>
        /// Lowerのエラー発生
        /// </summary>
        LowerErrorExceeded = 13,
        /// <summary>
        /// Upperの警告回復
        /// </summary>
        UpperWarningRecovery = 14,
        /// <summary>
        /// Upperの警告発生
        /// </summary>
        UpperWarningExceeded = 15,
        /// <summary>
        /// Upperのエラー回復
        /// </summary>
        UpperErrorRecovery = 16,
        /// <summary>
        /// Upperのエラー発生
        /// </summary>
        UpperErrorExceeded = 17
    }
}
