namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// データ変換エラーの場合、Builtinの設定自体が不正かCustomの設定自体が不正かを表す列挙
	/// </summary>
	public enum ParameterConvertErrorType
	{
		/// <summary>
		/// BuiltIn
		/// </summary>
		BuiltIn,

		/// <summary>
		/// Custom
		/// </summary>
		Custom

	}
}
