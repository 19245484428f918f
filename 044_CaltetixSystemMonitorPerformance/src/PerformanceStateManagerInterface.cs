using System;
using System.Collections;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 性能情報系実態管理のメソッドを提供する
    /// </summary>
    public interface PerformanceStateManagerInterface
    {
        /// <summary>
        /// データの入れ替え
        /// </summary>
        /// <param name="targets">リソースデータ</param>
        /// <param name="startTime">開始時間</param>
        /// <param name="displayPeriod">表示期間</param>
        /// <param name="plotPeriod">取得周期</param>
        /// <param name="readFromCollectData">性能情報をコレクトファイルから読みだすかどうか。</param>
        void ChangeSetting(ArrayList targets, DateTime startTime,
            TimeSpan displayPeriod, TimeSpan plotPeriod, Boolean readFromCollectData);

        /// <summary>
        /// データを取得する
        /// </summary>
        /// <returns>データの配列列</returns>
        ArrayList GetData();

        /// <summary>
        /// 終了する
        /// </summary>
        void End();
    }
}
