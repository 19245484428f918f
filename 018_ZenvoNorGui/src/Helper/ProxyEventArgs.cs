using System;
using System.Reflection;

namespace ZenvoNor.Gui.Helper
{
	/// <summary>
	/// プロキシー経由で呼び出したイベント引数のクラスです。
	/// </summary>
	public class ProxyEventArgs
		: EventArgs
	{
		/// <summary>
		/// イベントの発生ハンドラーの型を取得します。
		/// </summary>
		public Type TargetType { get; internal set; }
		/// <summary>
		/// イベント送信元を取得します。
		/// </summary>
		public object Sender { get; internal set; }
		/// <summary>
		/// イベント引数を取得します。
		/// </summary>
		public object EventArgs { get; internal set; }
		/// <summary>
		/// イベント情報を取得します。
		/// </summary>
		public EventInfo EventInfo { get; internal set; }
	}
}
