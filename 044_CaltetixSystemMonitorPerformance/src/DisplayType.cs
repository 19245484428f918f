namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 表示形式の種類を表す。
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// 通常
        /// </summary>
        Normal = 1,

        /// <summary>
        /// グラフ形式（バーグラフ）
        /// </summary>
        GraphBar,

        /// <summary>
        /// イメージ。
        /// </summary>
        Image
    }
}
