/*
 * Time helpers for scheduling periodic work and aligning graph times. Two checks throw
 * ArgumentOutOfRangeException on bad arguments, and one formatter writes culture-independent
 * timestamps. GetInterval and CheckNowTime work out the next tick of a period anchored at a base
 * time and compare against DateTime.UtcNow ticks, so their base times must be UTC. CorrectedTime
 * and MultiplePlotPeriod snap times and lengths to plot periods.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	public class RmTime
	{
		#region  CheckDateTime
		public static void CheckDateTime(DateTime value, string message)
		{
            // Rejects DateTime.MaxValue itself and any value earlier than the fixed lower bound in
            // the next check.
            if (value >= DateTime.MaxValue)
			{
				throw new ArgumentOutOfRangeException(message);
			}
			else if (value < new DateTime(1753, 1, 1))
			{
				throw new ArgumentOutOfRangeException(message);

			}
		}
		#endregion
		#region  CheckTimeSpan
		public static void CheckTimeSpan(TimeSpan value, string message)
		{
			// The span must be strictly positive and below TimeSpan.MaxValue.
			if (value <= TimeSpan.Zero)
			{
				throw new ArgumentOutOfRangeException(message);

			}
			else if (value >= TimeSpan.MaxValue)
			{
				throw new ArgumentOutOfRangeException(message);
			}
		}
		#endregion
		#region ConvertDataBaseString
		/// <summary>
		/// 文字列をDateBase用の文字列に変換します
		/// </summary>
		/// <param name="datetime">文字列化したいDateTime型</param>
		public static string ConvertDataBaseString(DateTime datetime)
		{
			// The invariant culture keeps the "/" and ":" separators literal whatever the
			// machine's culture.
			return datetime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
		}
		#endregion
		#region  時間系関数
		#region 指定時間系列に最も近い時間を求めます。 現在時刻より過去の時間の場合は現在時刻より指定時間系列の時刻が
		/// <summary>
		/// 指定時間系列に最も近い時間を求めます
		/// 現在時刻より過去の時間の場合は現在時刻より指定時間系列の時刻があとに来るスケールで計算
		/// </summary>
		/// <param name="basetime">基準時刻</param>
		/// <param name="span">周期</param>
		/// <returns>周期</returns>
		public static double GetInterval(DateTime basetime, TimeSpan span)
		{
			return RmTime.GetInterval(basetime, span, false);
		}
		#endregion
		#region  指定時間系列に最も近い時間を求めます。
		/// <summary>
		/// 指定時間系列に最も近い時間を求めます
		/// 現在時刻より過去の時間の場合は現在時刻より指定時間系列の時刻が
		/// </summary>
		/// <param name="basetime">基準時刻</param>
		/// <param name="span">周期</param>
		/// <param name="bwait">ちょうどの時に待たせるかどうか</param>		
		/// <returns>周期</returns>
		public static double GetInterval(DateTime basetime, TimeSpan span, bool bwait)
		{
			long nowTick = DateTime.UtcNow.Ticks;
			long fineTime = 0;

			//
			// 開始時刻が現在時刻以降の場合
			//
			if (basetime.Ticks > nowTick)
			{
				//
				// 待たせる場合には待ち時間を返す
				//
				if (bwait)
				{
					return (double)((basetime.Ticks - nowTick) / (double)TimeSpan.TicksPerMillisecond);
				}
				else
				{
					// Without waiting, a future start still aligns to the period: the remainder of
					// the gap gives the next tick.
					fineTime = ((basetime.Ticks - nowTick) % span.Ticks);
				}
			}
			//
			// 開始時刻が現在時刻前の場合
			//
			else
			{
				// For example, with base 10:00:00, span 60 s and now 10:00:45, 45 s of the period
				// have passed, so 15 s remain.
				fineTime = span.Ticks - ((nowTick - basetime.Ticks) % span.Ticks);
			}


			//1000万ticks = 1秒
			//100ms未満はすべて次の時間に指定する
			if (fineTime < 1000000)
			{
				// Less than 100 ms left is pushed a whole period on; for example, 50 ms left with
				// a 60 s span gives 60.05 s.
				fineTime = fineTime + span.Ticks;
			}


			return (double)(fineTime / (double)TimeSpan.TicksPerMillisecond);
		}
		#endregion



        #region 指定時間系列と最も近い時間をチェックする
        /// <summary>
        /// 指定時間系列に最も近い時間を求めます
        /// 現在時刻より過去の時間の場合は現在時刻より指定時間系列の時刻が
        /// </summary>
        /// <param name="basetime">タイマー開始時刻</param>
        /// <param name="errortime">処理開始時刻</param>
        /// <param name="span">取得周期</param>
        /// <returns>時刻が取得周期以内ならFALSE 時刻がおかしければTRUE</returns>
        public static bool CheckNowTime(DateTime basetime, DateTime errortime, TimeSpan span)
        {
            //タイマ期限起動時間からの現在時刻のかなり時間を算出
            long nowTick = DateTime.UtcNow.Ticks;
            // Adds the time elapsed since errortime to errortime's offset into its period. With
            // base 10:00:00, span 60 s and errortime 10:01:10 (offset 10 s), a now of 10:01:30
            // gives 30 s and false, but a now of 10:02:05 gives 65 s and true.
            long chTime = (nowTick
                        - errortime.Ticks)
                        + ((errortime.Ticks - basetime.Ticks) % span.Ticks);
            if ((chTime > span.Ticks) || (chTime < 0))
            {
                return true;
            }

            return false;
        }
        #endregion


        #region  グラフ表示系の表示時刻を求める
        /// <summary>
        /// グラフ表示系の表示時刻を求めます。
        /// </summary>
        /// <param name="baseTime">基準時刻</param>
        /// <param name="time">指定時刻</param>
        /// <param name="plotPeriod">周期</param>
        /// <returns>表示時刻</returns>
        public static DateTime CorrectedTime(DateTime baseTime, DateTime time, TimeSpan plotPeriod)
        {
            // Floors to the plot grid counted from baseTime; for example, base 10:00, period 5 min
            // and time 10:12 give 10:10, and times before the base round further back.
            DateTime corrected = baseTime + new TimeSpan((long)(Math.Floor((time - baseTime).TotalMilliseconds / plotPeriod.TotalMilliseconds) * plotPeriod.TotalMilliseconds) * TimeSpan.TicksPerMillisecond);

            return corrected;
        }
        #endregion

        #region  プロット周期の倍数
        /// <summary>
        /// プロット周期の最も近い数字を求めます。
        /// </summary>
        /// <param name="specifyPeriod">期間</param>
        /// <param name="plotPeriod">周期</param>
        /// <returns>時間</returns>
        public static TimeSpan MultiplePlotPeriod(TimeSpan specifyPeriod,
            TimeSpan plotPeriod)
        {
            // Rounds up to a whole number of periods in milliseconds; for example, 7 min with a 5
            // min period gives 10 min, and exactly 10 min stays 10 min.
            long ticks = (long)(plotPeriod.TotalMilliseconds * Math.Floor((specifyPeriod.TotalMilliseconds + plotPeriod.TotalMilliseconds - 1) / plotPeriod.TotalMilliseconds));

            return new TimeSpan(ticks * TimeSpan.TicksPerMillisecond);
        }
        #endregion
        #endregion
	}
}
