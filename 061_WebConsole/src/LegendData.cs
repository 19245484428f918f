/*
 * Summarizes performance samples into maximum, minimum, average, latest value, total and a
 * power-of-ten scale; Calculate overwrites these fields.
 */
using System;
using Caltetix.SystemMonitor.Performance;

public class LegendData
{
  	public float Maximum;
	public float Minimum;
	public float Average;
	public float Latest;
	public float Total;
	public double Scale;

	public LegendData()
	{
		Init();
	}

	private void Init()
	{
		Maximum = 0f;
		Minimum = 0f;
		Average = 0f;
		Latest = 0f;
		Total = 0f;
		Scale = 1f;
	}

	public void Calculate(PerformanceData[] dataArray)
	{
		// An empty array leaves the previous values unchanged.
		if (dataArray.Length < 1)
		{
			return;
		}

		Maximum = dataArray[0].Value;
		Minimum = dataArray[0].Value;
		Total = 0f;

		foreach (PerformanceData data in dataArray)
		{
  	    	if (Maximum < data.Value)
			{
				Maximum = data.Value;
			}

			if (Minimum > data.Value)
			{
				Minimum = data.Value;
			}

			Total += data.Value;
		}

		Average = Total / dataArray.Length;
        Latest = dataArray[(dataArray.Length - 1)].Value;

		if (Maximum > 0f)
		{
			// Scale brings Maximum into (10, 100]; for example, 345 gives Log10 ≈ 2.54, ceiling 3,
			// Scale 0.1.
			Scale = Math.Pow(10, 2 - Math.Ceiling(Math.Log10(double.Parse(Maximum.ToString()))));
		}
	}
}
