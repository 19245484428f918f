namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorのシステムログ・監査ログに関わる部分です。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// レポートを作成します。
        /// </summary>
        /// <param name="targetId">レポートの対象の識別子。</param>
        /// <param name="definitionFile">レポートの定義ファイル。</param>
        /// <param name="outputFile">レポートの出力先ファイル。</param>
        /// <param name="startTime">集計の開始日時。</param>
        /// <param name="period">集計の期間。</param>
        /// <param name="interval">集計の間隔。</param>
        /// <returns>レポートの作成結果。</returns>
        public string[] CreateReport(Guid targetId, string definitionFile, string outputFile, DateTime startTime, TimeSpan period, TimeSpan interval)
        {
            // startTime, period and interval set the aggregation window; for example, a one-day
            // period with a one-hour interval gives 24 buckets.
            return new CreateReport(targetId, definitionFile, outputFile, startTime, period, interval).Invoke();
        }
    }
}
