namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// ダミーデータの形式
	/// </summary>
	public enum MakeDataType
	{
		/// <summary>指定時刻毎に、取得値としての指定値を返す</summary>
		RepeatData = 0,
		/// <summary>指定時刻毎に、取得値としての指定値に±5％乱数をかけた値を返す</summary>
		RepeatDataWithRandom = 1,

	}
}
