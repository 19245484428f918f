using System;
using System.Windows.Forms;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// Windowsリソース解放処理の設定とタイミングを記録するクラス
	/// </summary>
	[Serializable]
	public class WinCloseSharedResourcesSetting
	{
		/// <summary>
		/// WMIオブジェクトの確実な開放処理が有効かどうか
		/// </summary>
		public Boolean Enable;

		/// <summary>
		/// 非同期処理でリソースの解放を行うかどうか
		/// </summary>
		public Boolean IsAsync;

		/// <summary>
		/// 処理間隔（時間指定）
		/// </summary>
		public Int32 Interval;

		/// <summary>
		/// 基準時刻
		/// </summary>
		public DateTime Basetime;

		/// <summary>
		/// 新規作成時のデフォルト値を設定
		/// </summary>
		public WinCloseSharedResourcesSetting()
		{
			this.Enable = true;
			this.IsAsync = false;
			this.Interval = 24;
			// Today's date at 03:00 local time, taken when the object is built; a loaded value
			// replaces it.
			this.Basetime = DateTime.Now.Date.Add(new TimeSpan(3, 0, 0));
		}
	}
}
