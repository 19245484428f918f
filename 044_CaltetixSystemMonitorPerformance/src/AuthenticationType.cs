namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 認証形式を表します。
	/// </summary>
	public enum AuthenticationType
	{
        /// <summary>
        /// 公開鍵
        /// </summary>
		PublicKey = 0x02,

        /// <summary>
        /// パスワード
        /// </summary>
		Password = 0x03,
	}
}
