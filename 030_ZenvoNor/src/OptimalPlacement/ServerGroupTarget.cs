/*
 * Names a server group as the target of a sent event. ElementId is exposed as Guid, Identifier as
 * Uuid, and the given text as LogMessage. The Guid setter assigns a value only while the current
 * value is Guid.Empty, so a non-empty ElementId is never replaced.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// SC通知処理のターゲットを設定するクラス
	/// </summary>
	public class ServerGroupTarget : ITargetIdentifier
	{
		#region メンバ変数

		private Guid uuid;

		private Guid guid;

		private string message;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 主キーIDを指定して文字列を現すインスタンスを生成します。
		/// </summary>
		/// <param name="group">サーバグループ</param>
		/// <param name="message">原因を表したメッセージ</param>
		public ServerGroupTarget(ServerGroup group, string message)
		{
			// A null group throws NullReferenceException here.
			this.guid = group.ElementId;
			this.uuid = group.Identifier;
			this.message = message;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// ディスパッチログ（オペレーションログ）に記録するメッセージを返します。
		/// </summary>
		public string LogMessage
		{
			get { return message; }
		}

		/// <summary>
		/// ログ記録対象とするUUIDが引数で与えられた場合、その値を返します。
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
			set
			{
				// Once set to a non-empty value, Guid ignores any later assignment.
				if (guid == Guid.Empty)
				{
					guid = value;
				}
			}
		}

		/// <summary>
		/// ログ記録対象とする主キーが引数で与えられた場合、その値を返します。
		/// </summary>
		public Guid Uuid
		{
			get { return uuid; }
		}
		#endregion
	}
}
