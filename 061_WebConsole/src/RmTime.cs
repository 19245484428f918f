/*
 * Rounds times and periods to multiples of a plot period, in milliseconds, then converts to ticks.
 */
using System;

public class RmTime
{
	private const int MilSecToTicks = 10000;

	public static DateTime CorrectedTime( DateTime baseTime, DateTime time, TimeSpan plotPeriod )
	{
		// 画面に表示中の情報の時刻を丸める.
		DateTime beginCorrected = baseTime;
		TimeSpan t = time - baseTime;
		// Floors elapsed time to whole periods: 25 s with a 10 s period gives baseTime + 20 s.
		DateTime endCorrected = beginCorrected + new TimeSpan( ( ( long )( Math.Floor( t.TotalMilliseconds / plotPeriod.TotalMilliseconds ) * plotPeriod.TotalMilliseconds ) ) * MilSecToTicks );

		return endCorrected;
	}

	/// <summary>
	/// Rounds specifyPeriod up to a plotPeriod multiple: 25 s with 10 s gives 30 s.
	/// </summary>
	public static TimeSpan MultiplePlotPeriod( TimeSpan specifyPeriod, TimeSpan plotPeriod )
	{
		// 引いた表示間隔の倍数に丸める.
		long dt = ( long )( plotPeriod.TotalMilliseconds * Math.Floor(
			( specifyPeriod.TotalMilliseconds + plotPeriod.TotalMilliseconds - 1 ) / plotPeriod.TotalMilliseconds ) );

		return new TimeSpan( dt * MilSecToTicks );
	}

}
