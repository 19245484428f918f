using System;
using System.Collections.Generic;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// パフォーマンス情報の設定を行うメソッドを提供する
    /// </summary>
    public interface PerformanceSettingInterface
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

        /// <summary>
        /// 全パフォーマンス情報取得設定を取得します
        /// </summary>
        PerformanceInformation[] PerformanceInformations { get; }

        /// <summary>
        /// サーバのパフォーマンスカウンタの情報を取得する
        /// </summary>
        /// <param name="serverID">サーバのID</param>
        /// <param name="providerType">プロバイダタイプ</param>
        /// <param name="categoryName">カテゴリ名</param>
        /// <returns>パフォーマンスカウンタの情報</returns>
        List<PerfCounterInformation> GetPerformanceCounter(int serverID, ProviderType providerType,String categoryName);
    }
}
