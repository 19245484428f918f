namespace Caltetix.SystemMonitor.Performance
{
	/// LogUIカラムの種類を表す列挙型。
	public enum LogColumnType
	{
		/// 事象種別
		EventType = 0,
		/// 発生時刻
		HappenTime,
		/// 管理サーバ
		ManagementServer,
		/// 重要度
		DisplayLevel,
		/// イベント区分
		Category,
		/// イベントID
		EventID,
		/// 説明
		Description,
	}
}
