/*
 * Categories reported when data analysis cannot produce a normal result.
 */
namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// データ分析エラーの場合（監視方式未作成、必要なデータ量不足）
	/// </summary>
	public enum DataAnalyzerErrorType
	{
		/// <summary>不正</summary>
		Illegal,
		/// <summary>不定</summary>
		Warning,
		FirstGet
	}
}
