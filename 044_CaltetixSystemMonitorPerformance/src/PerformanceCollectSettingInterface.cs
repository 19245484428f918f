using System;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// パフォーマンス情報取得設定を行うメソッドを提供する
	/// </summary>
	public interface PerformanceCollectSettingInterface
	{
        /// <summary>
        /// パフォーマンス情報取得設定を設定します
        /// </summary>
        /// <param name="obj">パフォーマンス情報取得設定</param>
        void SetSetting(Object obj);

		/// <summary>
		/// パフォーマンス情報取得設定を取得します
		/// </summary>
		/// <returns>パフォーマンス情報取得設定</returns>
		Object GetSetting();
	}
}
