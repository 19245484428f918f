namespace ZenvoNor.Provider
{
    /// <summary>
    /// Timeouts are in milliseconds, so Default of 1800000 is 30 minutes and Infinite of -1 means
    /// the watcher waits with no limit.
    /// </summary>
    public static class WatcherTimeout
    {
        /// <summary>
        /// 無制限を表す値です。
        /// </summary>
        public const int Infinite = -1;

        /// <summary>
        /// タイムアウトを表すデフォルト値は30分（ミリ秒単位）です。
        /// </summary>
        public const int Default = 1800000;
	
    }
}
