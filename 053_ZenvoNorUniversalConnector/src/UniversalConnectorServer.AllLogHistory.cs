namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorの、アラート監視に関するクラスです。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 検索条件からログのリストを取得します。
        /// </summary>
        /// <param name="level">発生イベントレベルの検索条件。</param>
        /// <param name="searchKey">検索キーとなるパラメータのディクショナリ。パラメータは現時点では (Key, Value)=(SearchCategory.Period, 'Y','M','W','D' または'H') のみ。</param>
        /// <returns>検索されたログの一覧を示すシリアライズ可能な列挙。</returns>
        public IEnumerable<ManagementLogHistory> EnumerateLogHistoryAll(EventHistoryLevel level, Dictionary<string, string> searchKey)
        {
            // Only SearchCategory.Period is documented as a key in searchKey, with one of the
            // values Y, M, W, D or H.
            return new EnumerateLogHistoryAll(level, searchKey).Invoke();
        }
    }
}
