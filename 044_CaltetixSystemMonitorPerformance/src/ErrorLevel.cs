namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// エラーの場合（監視方式未作成、必要なデータ量不足）原因の種類を表す
	/// </summary>
	public enum ErrorLevel
	{
		/// <summary>
		/// エラー
		/// </summary>
		Error,
		/// <summary>
		/// 警告
		/// </summary>
		Warning,
		/// <summary>
		/// 正常
		/// </summary>
		Normal
	}
}
