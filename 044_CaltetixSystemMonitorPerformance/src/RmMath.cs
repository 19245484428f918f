/*
 * Numeric helpers for performance statistics and display. They compute an average and a sample
 * standard deviation from running sums, validate float inputs, and format a value by its decimal
 * magnitude. GetValuePlace yields the magnitude that GetValueString takes, with 500 as the marker
 * for values whose logarithm is undefined.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	public class RmMath
	{
		#region  Ave
		#region  平均値を求めます。
		/// <summary>
		/// 平均値を求めます
		/// </summary>
		/// <param name="total">合計値</param>
		/// <param name="num">合計個数</param>
		/// <returns>平均値</returns>
		public static float Average(float total, float num)
		{
			try
			{
				if (num == 0)
				{
					return 0;
				}
				return total / num;
			}
			catch
			{
				return 0;
			}
		}
		#endregion
		#endregion
		#region  標準偏差
		#region  標準偏差を求めます。
		/// <summary>
		/// 標準偏差を求めます
		/// </summary>
		/// <param name="squareTotal">２乗の和</param>
		/// <param name="total">値の総和</param>
		/// <param name="num">標本数</param>
		/// <returns>標準偏差</returns>
		public static float StandardDeviation(double squareTotal, float total, float num)
		{
            float deviation;
			try
			{
				// A single sample has no spread, so 0 is returned before num - 1 would divide by
				// zero.
				if (num == 1)
				{
					return 0;
				}
				// Applies the sample formula sqrt((n·Σx² − (Σx)²) / (n·(n−1))). For example,
				// values 1, 2 and 3 give squareTotal 14, total 6 and n 3, so (42 − 36) / 6 = 1 and
				// the result is 1.
				deviation = (float)Math.Sqrt(((num * squareTotal) - ((double)total * total)) / ((double)num * (num - 1)));
				// Rounding can push the numerator slightly negative, so Sqrt returns NaN, which is
				// reported as 0.
				if (float.IsNaN(deviation))
				{
					deviation = 0;
				} 

			}
			catch
			{
                deviation = 0;
			}
            return deviation;
		}
		#endregion
		#endregion
		#region  CheckValue
		public static void CheckValue(float value, string message, bool checkZero)
		{
			if (float.IsInfinity(value) || float.IsNaN(value))
			{
				throw new System.ArgumentException(message);
			}
			// NaN and infinities are always rejected; zero is rejected only when checkZero is set.
			if (checkZero && value <= 0)
			{
				throw new System.ArgumentException(message);
			}
			if (!checkZero && value < 0)
			{
				throw new System.ArgumentException(message);
			}
		}
		#endregion
		#region  GetValuePlace
		public static int GetValuePlace(float value)
		{
			try
			{
				// For example, 1234 gives 3.09, floored to 3, and 0.05 gives −1.30, floored to −2;
				// zero or a negative value gives −Infinity or NaN and the 500 marker.
				double temp = System.Math.Log10(value);
				if (double.IsInfinity(temp) || double.IsNaN(temp))
				{
					return 500;
				}
				int valuePlace = (int)System.Math.Floor(temp);
				return valuePlace;
			}
			catch
			{
				return 500;
			}
		}
		#endregion

		#region  GetValueString
		public static string GetValueString(float value, int place)
		{
            if (place == 500)
            {
                return string.Format("{0:e3}", value);
            }
            else if (place >= 4)
            {
				float tempValue = value / (float)System.Math.Pow(10, place);
                return string.Format("{0:0.000}e+{1:00}", tempValue, place);
			}
            else if (place == 3)
            {
                return string.Format("{0:###0}", value);
            }
            else if (place == 2)
            {
                return string.Format("{0:##0.0}", value);
            }
            else if (place == 1)
            {
                return string.Format("{0:#0.00}", value);
            }

            else if (place == 0)
            {
                return string.Format("{0:0.000}", value);
            }
            else if (place == -1)
            {
                return string.Format("{0:0.0000}", value);
            }

			else
			{
				float tempValue = value / (float)System.Math.Pow(10, place);
				// Places below −1 use a negative exponent; for example, 0.005 with place −3 gives
				// 5.000e-03.
				return string.Format("{0:0.000}e{1:00}", tempValue, place);

			}
		}
		#endregion
	}
}
