using System;


namespace ZenvoNor.Core
{
	/// <summary>
	/// Resourceイベント監視対象情報クラス
	/// </summary>
	internal class ResouceEventTarget : ITargetIdentifier
	{
		/// <summary>
		/// Only Guid has a setter, so the server ID can be reassigned after construction while the
		/// message and UUID stay fixed.
		/// </summary>
		private string logMessage;
		private Guid guid;
		private Guid uuid;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ResouceEventTarget()
		{
			// Default entry starts with an empty message rather than null, so LogMessage never
			// returns null unless the other constructor is given null.
			logMessage = "";
			guid = Guid.Empty;
			uuid = Guid.Empty;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="logMessage">イベント発生時に出力する警告メッセージ</param>
		/// <param name="guid">サーバ情報[物理サーバ情報管理.サーバ情報.サーバID]</param>
		/// <param name="uuid">サーバ情報[物理サーバ情報管理.サーバ情報.UUID]</param>
		public ResouceEventTarget(string logMessage, Guid guid, Guid uuid)
		{
			// Values are stored as passed; null or empty inputs are not checked here.
			this.logMessage = logMessage;
			this.guid = guid;
			this.uuid = uuid;
		}

		/// <summary>
		/// イベント発生時に出力する警告メッセージを返します。
		/// </summary>
		public string LogMessage
		{
			get { return logMessage; }
		}

		/// <summary>
		/// サーバ情報[物理サーバ情報管理.サーバ情報.サーバID] を返します。
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		/// <summary>
		/// サーバ情報[物理サーバ情報管理.サーバ情報.UUID]を返します。
		/// </summary>
		public Guid Uuid
		{
			get { return uuid; }
		}
	}
}
