/*
 * Compares and subtracts DateTime values after converting both to UTC, so a Local value and a Utc
 * value for the same instant compare equal.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    public class DateTimeUtil
    {
        /// <summary>
        /// UTCでなっちゃってるメソッド対応
        /// DateTime型をUTCに変換して比較を行う
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        public static int Compare(DateTime t1, DateTime t2)
        {
            // ToUniversalTime treats Unspecified-kind values as local time.
            return DateTime.Compare(t1.ToUniversalTime(), t2.ToUniversalTime());
        }

        /// <summary>
        /// DateTime型でUTCで差が出てしまった場合
        /// 差分をとる
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        public static TimeSpan GetDiffTimeSpan(DateTime t1, DateTime t2)
        {
            // The result is positive when t1 is later than t2.
            return (t1.ToUniversalTime() - t2.ToUniversalTime());
        }
    }
}
